using System;

namespace OSIsoft.AF
{
    /// <summary>
    /// Represents a specific enumeration of the object specific rights
    /// as a bitmask.
    /// </summary>
    [Flags]
    public enum AFSecurityRights : int
    {
        /// <summary>
        /// Denies all rights. Can be an implicit setting for schema default rights.
        /// </summary>
        None = 0x0000,

        /// <summary>
        /// Permission to do everything with this object. Can be an implicit setting for schema default rights.
        /// </summary>
        All = 0xFFFF,

        /// <summary>
        /// Permission to read the object's metadata.
        /// </summary>
        Read = 0x0001,

        /// <summary>
        /// Permission to write to the configuration properties of the object.
        /// </summary>
        Write = 0x0002,

        /// <summary>
        /// Permission to delete this object.
        /// </summary>
        Delete = 0x0004,

        /// <summary>
        /// Permission to check out this object.
        /// </summary>
        Execute = 0x0008,

        /// <summary>
        /// Permission to administer the object's security objects.
        /// </summary>
        Admin = 0x0010,

        /// <summary>
        /// Permission to read the data associated with this object.
        /// </summary>
        ReadData = 0x0020,

        /// <summary>
        /// Permission to write to the data associated with this object.
        /// </summary>
        WriteData = 0x0040,

        /// <summary>
        /// Permission to subscribe to this object.
        /// </summary>
        Subscribe = 0x0080,

        /// <summary>
        /// Permission to subscribe others to this object.
        /// </summary>
        SubscribeOthers = 0x0100,

        /// <summary>
        /// Permission to annotate this object.
        /// </summary>
        Annotate = 0x0200,

        /// <summary>
        /// Represents ReadMetaData and WriteMetaData
        /// </summary>
        ReadWrite = 0x0003,

        /// <summary>
        /// Represets ReadData and WriteData
        /// </summary>
        ReadWriteData = 0x0060,
    }
}
