using System;

namespace OSIsoft.PINotifications.UI
{
    /// <summary>
    /// UI database information interface
    /// </summary>
    public interface IANDatabaseInfo
    {
        /// <summary>
        /// database name
        /// </summary>
        string Name { get; }

        /// <summary>
        /// id of the database
        /// </summary>
        Guid ID { get; }

        /// <summary>
        /// true if the database is a configured database
        /// </summary>
        bool IsConfigDatabase { get; }

        /// <summary>
        /// the Pi system that owns this database
        /// </summary>
        IANPISystem PISystem { get; }
    }
}
