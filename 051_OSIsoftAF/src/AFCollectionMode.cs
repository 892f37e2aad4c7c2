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

        /// <summary>No flag: a normal, non-load operation (Default); an insert or removal made while
        /// a case collects its elements or transfers (FlagDependents, recorded on the mode only); a
        /// change coming from a class list of units, which the database list handles as a load so it
        /// does not route the change back (UserDefined).</summary>
        Default = None,
        FlagDependents = 0x400,
        UserDefined = InLoad,
    }
}