using System.ComponentModel;

namespace OSIsoft.AF;

/// <summary>
/// Specifies the mode for retrieving items in a
/// check-out collection, such as the Analyses collection
/// in an AFDatabase.
/// </summary>
[TypeConverter(typeof(AFEnumConverter))]
public enum AFCheckedOutMode
{
    /// <summary>
    /// Retrieve all items including those checked out by other users.
    /// </summary>
    AllObjects,

    /// <summary>
    /// Retrieve only items that are checked out by the current user.
    /// </summary>
    ObjectsCheckedOutToMe,

    /// <summary>
    /// Retrieve only items that are checked out in the current session.
    /// Equivalent to ObjectsCheckedOutToMe for ASP.NET applications.
    /// </summary>
    ObjectsCheckedOutThisSession,

    /// <summary>
    /// Retrieve only items that are checked out in the current thread.
    /// Equivalent to ObjectsCheckedOutToMe for ASP.NET applications.
    /// </summary>
    ObjectsCheckedOutThisThread,

    /// <summary>
    /// Retrieve items without checking who has them checked out.
    /// </summary>
    NotChecked,

    /// <summary>
    /// Retrieve all items, and always include those checked out to the current user.
    /// </summary>
    ForceIncludeMyCheckedOut
}
