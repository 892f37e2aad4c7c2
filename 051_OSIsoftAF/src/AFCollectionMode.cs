using System;

namespace OSIsoft.AF
{
    /// <summary>
    /// Bit flags describing a collection's load and event state; several may be set together.
    /// </summary>
    [Flags]
    internal enum AFCollectionMode : int
    {
        None = 0x0,
        Full = 0x01,
        Reference = 0x02,
        DefinedByTemplate = 0x04,
        NotDefinedByTemplate = 0x08,
        RaiseEvents = 0x10,
        InLoad = 0x20,
        Loaded = 0x40,
        Delete = 0x80,
        /// <summary>
        /// RaiseChangeEvent is a separate bit from RaiseEvents (0x10), so each can be set or
        /// cleared alone.
        /// </summary>
        RaiseChangeEvent = 0x100,
        ObjectManagerAdded = 0x200,

        /// <summary>Names the callers use: removing only the relationship (RemoveRelationship) or an
        /// item of an array (Array) is a plain removal; an iterative template removal is a
        /// template removal.</summary>
        RemoveRelationship = None,
        Array = None,
        IterativeDefinedByTemplate = DefinedByTemplate,
    }
}