using System;
using System.Diagnostics;
using System.Security.Principal;
using OSIsoft.AF.PI;
using OSIsoft.AF.Time;

namespace OSIsoft.AF
{
    /// <summary>
    /// Provides methods for checking the flags of <see cref="AFSecurityRights"/>.
    /// </summary>
    public static class AFSecurityRightsExtension
    {
        /// <summary>
        /// Returns whether the Read flag is present.
        /// </summary>
        [DebuggerStepThrough]
        public static bool CanRead(this AFSecurityRights item)
        {
            // Each check tests a single bit, so a combined value such as ReadAll passes CanRead
            // because the Read bit is set in it.
            return ((item & AFSecurityRights.Read) != 0);
        }
        /// <summary>
        /// Returns whether the Write flag is present.
        /// </summary>
        [DebuggerStepThrough]
        public static bool CanWrite(this AFSecurityRights item)
        {
            return ((item & AFSecurityRights.Write) != 0);
        }
        /// <summary>
        /// Returns whether the ReadData flag is present.
        /// </summary>
        [DebuggerStepThrough]
        public static bool CanReadData(this AFSecurityRights item)
        {
            return ((item & AFSecurityRights.ReadData) != 0);
        }
        /// <summary>
        /// Returns whether the WriteData flag is present.
        /// </summary>
        [DebuggerStepThrough]
        public static bool CanWriteData(this AFSecurityRights item)
        {
            return ((item & AFSecurityRights.WriteData) != 0);
        }
        /// <summary>
        /// Returns whether the Annotate flag is present.
        /// </summary>
        [DebuggerStepThrough]
        public static bool CanAnnotate(this AFSecurityRights item)
        {
            return ((item & AFSecurityRights.Annotate) != 0);
        }
        /// <summary>
        /// Returns whether the Subscribe flag is present.
        /// </summary>
        [DebuggerStepThrough]
        public static bool CanSubscribe(this AFSecurityRights item)
        {
            return ((item & AFSecurityRights.Subscribe) != 0);
        }
        /// <summary>
        /// Returns whether the SubscribeOthers flag is present.
        /// </summary>
        [DebuggerStepThrough]
        public static bool CanSubscribeOthers(this AFSecurityRights item)
        {
            return ((item & AFSecurityRights.SubscribeOthers) != 0);
        }

        /// <summary>
        /// Returns whether the Delete flag is present.
        /// </summary>
        [DebuggerStepThrough]
        public static bool CanDelete(this AFSecurityRights item)
        {
            // Delete and Execute have no EnumMember attribute, yet these checks still find them in
            // a combined value such as AllRights.
            return ((item & AFSecurityRights.Delete) != 0);
        }

        /// <summary>
        /// Returns whether the Execute flag is present.
        /// </summary>
        public static bool CanExecute(this AFSecurityRights item)
        {
            return ((item & AFSecurityRights.Execute) != 0);
        }

        /// <summary>
        /// Returns whether the Admin flag is present.
        /// </summary>
        [DebuggerStepThrough]
        public static bool HasAdmin(this AFSecurityRights item)
        {
            // Admin is a bit of its own, so having it makes none of the other checks true.
            return ((item & AFSecurityRights.Admin) != 0);
        }
    }
}
