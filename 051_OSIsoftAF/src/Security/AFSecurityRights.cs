using System;
using System.Runtime.Serialization;

namespace OSIsoft.AF.Security
{
    /// <summary>
    /// Used to set and read the security of AF Objects.
    /// Flags are used to check valid settings. Can check and set multiple rights at once.
    /// </summary>
    [Flags]
    [Serializable]
    [DataContract(Name = "AFSecurityRightsEnum", Namespace = "")]
    public enum AFSecurityRights
    {
        /// <summary>
        /// Some specific rights.
        /// </summary>
        /// <see cref="AFSecurityRightsExtension.CanRead(AFSecurityRights)"/>
        /// <see cref="AFSecurityRightsExtension.CanWrite(AFSecurityRights)"/>
        [EnumMember()]
        Read = 2,
        /// <inheritdoc cref="Read" />
        [EnumMember()]
        ReadData = 8,
        /// <inheritdoc cref="Read" />
        [EnumMember()]
        Annotate = 4,
        /// <inheritdoc cref="Read" />
        [EnumMember()]
        Write = 16,
        /// <inheritdoc cref="Read" />
        [EnumMember()]
        WriteData = 32,
        /// <inheritdoc cref="Read" />
        [EnumMember()]
        Subscribe = 1024,
        /// <inheritdoc cref="Read" />
        [EnumMember()]
        SubscribeOthers = 128,
        /// <inheritdoc cref="Read" />
        [EnumMember()]
        Admin = 256,
        /// <inheritdoc cref="Read" />
        [EnumMember()]
        Delete = 512,
        /// <inheritdoc cref="Read" />
        [EnumMember()]
        Execute = 64,

        /// <summary>
        /// A combination of several rights.
        /// </summary>
        [EnumMember()]
        None = 0,
        /// <inheritdoc cref="None" />
        [EnumMember()]
        ReadAll = Read | ReadData | Annotate,
        /// <inheritdoc cref="None" />
        [EnumMember()]
        WriteAll = Write | WriteData,
        /// <inheritdoc cref="None" />
        [EnumMember()]
        SubscribeAll = Subscribe | SubscribeOthers,
        /// <inheritdoc cref="None" />
        [EnumMember()]
        AllRights = Read | ReadData | Annotate | Write | WriteData | Subscribe | SubscribeOthers | Admin | Delete | Execute
    }
}
