using System;
using System.Diagnostics;

namespace OSIsoft.AF
{
    /// <summary>
    /// Represents a list of basic AF Security Rights.
    /// Used for setting user permissions.
    /// </summary>
    [Flags]
    [Serializable]
    internal enum AFBasicSecurityRights : byte
    {
        /// <summary>
        /// Flag for Execute.
        /// Used with AFSecurity.
        /// </summary>
        Execute = (byte)AFSecurityRights.Execute,
        /// <summary>
        /// Flag for ReadData.
        /// Used with AFSecurity's Read.
        /// </summary>
        ReadData = (byte)AFSecurityRights.ReadData,
        /// <summary>
        /// Flag for WriteData.
        /// Used with AFSecurity's Write.
        /// </summary>
        WriteData = (byte)AFSecurityRights.WriteData,
        /// <summary>
        /// No special rights.
        /// </summary>
        None = 0,
        /// <summary>
        /// Nothing is known yet: the next permission check asks the securable parent again.
        /// </summary>
        Unknown = None,
        /// <summary>
        /// Execute, ReadData and WriteData.
        /// </summary>
        All = Execute | ReadData | WriteData
    }

    internal static class AFBasicSecurityRightsExtension
    {
        [DebuggerStepThrough]
        public static AFBasicSecurityRights ToBasicRights(this AFSecurityRights fullSecurityRights)
        {
            // Every other bit is masked off before the narrowing cast; Execute (64), ReadData (8)
            // and WriteData (32) all fit in a byte, so they add up to at most 104 and survive the
            // cast.
            return (AFBasicSecurityRights)(fullSecurityRights & (AFSecurityRights.Execute | AFSecurityRights.ReadData | AFSecurityRights.WriteData));
        }

        /// <summary>
        /// Returns whether AFBasicSecurityRights has execute.
        /// </summary>
        [DebuggerStepThrough]
        public static bool CanExecute(this AFBasicSecurityRights item)
        {
            // These values match the full rights bits, so a basic value can be widened back to
            // full rights with no mapping needed.
            return ((item & AFBasicSecurityRights.Execute) != 0);
        }

        /// <summary>
        /// Returns whether AFBasicSecurityRights has ReadData.
        /// </summary>
        [DebuggerStepThrough]
        public static bool CanReadData(this AFBasicSecurityRights item)
        {
            return ((item & AFBasicSecurityRights.ReadData) != 0);
        }

        /// <summary>
        /// Returns whether AFBasicSecurityRights has WriteData.
        /// </summary>
        [DebuggerStepThrough]
        public static bool CanWriteData(this AFBasicSecurityRights item)
        {
            return ((item & AFBasicSecurityRights.WriteData) != 0);
        }
    }
}
