using System.Runtime.CompilerServices;

namespace OSIsoft.AF;

/// <summary>
/// Represents a private interface used to set a small amount of the object's state that is not encapsulated as a member of the object.
/// </summary>
internal interface IAFObjectContext
{
    /// <summary>
    /// Context an object gets from its owner: system, database and parent collection.
    /// </summary>
    PISystem PISystem { get; }
    AFDatabase Database { get; }
    AFCollection ParentCollection { get; }
}
