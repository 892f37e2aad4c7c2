using System;

namespace OSIsoft.AF
{
    /// <summary>
    /// Represents specific importing behavior for the PISystem instance when used for ObjectTransfer.
    /// </summary>
    /// <remarks>
    /// These flags only apply to PISystem.
    /// </remarks>
    [Flags]
    public enum PIImportMode : int
    {
        /// <summary>
        /// Normal behavior, allow new objects to be added.
        /// New objects are always allowed, but existing objects must be explicitly updated.
        /// </summary>
        AllowCreate = 0x0001,

        /// <summary>
        /// When importing objects into AF, update any existing objects that have the same identity as the incoming object.
        /// If the incoming objects have a new unique identifier, two separate objects will be created.
        /// </summary>
        AllowUpdate = 0x0002,

        /// <summary>
        /// When importing duplicate named top items, generate new unique names instead of updating the existing item of the same name.
        /// </summary>
        GenerateUniqueNames = 0x0004,

        /// <summary>
        /// Paste copied objects into AF.
        /// </summary>
        PasteOperation = 0x0008,

        /// <summary>
        /// Automatically check in parents items when performing a nested import to ensure resources are made available to others in a timely manner.
        /// </summary>
        AutoCheckIn = 0x0010,

        /// <summary>
        /// Compatibility flag that will always reference an object using a unique name instead of a unique identifier. Useful if exporting from another system.
        /// </summary>
        Compatibility = 0x0020,

        /// <summary>
        /// Create any missing config items during import.
        /// </summary>
        CreateConfig = 0x0040,

        /// <summary>
        /// An operation that deletes items in the database.
        /// </summary>
        DeleteOperation = 0x0080,

        /// <summary>
        /// Create any missing categories during import.
        /// </summary>
        CreateCategories = 0x0100,

        /// <summary>
        /// Preserve the unique ID of the items being imported.
        /// </summary>
        PreserveUniqueIDs = 0x0200,

        /// <summary>
        /// Disable new analyses and notifications on import.
        /// </summary>
        DisableNewAnalysesAndNotifications = 0x0400,
        // Names callers written against other SDK versions use.
        Update = AllowUpdate,
        AllowEdit = AllowUpdate,
        CheckIn = AutoCheckIn,
        DisableNewAnalysesNotifications = DisableNewAnalysesAndNotifications,
        AutoCreateCategories = CreateCategories,
        CreateOrUpdatePIPoints = CreateConfig,
        Delete = DeleteOperation,
        PreserveUniqueID = PreserveUniqueIDs,
        // Names the UI (050) tells apart that this library has no counterpart for (new values, never aliases; the library ignores them).
        Append = 0x0800,
        AppendNew = 0x1000,
        AutoCreate = 0x2000,
        // The spreadsheet add-in's (076) base mode for its element template attribute rows.
        ElementTemplateAttribute = 0x4000,
    }
}
