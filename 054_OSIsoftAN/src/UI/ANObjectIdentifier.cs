/*
 * Answers two questions about an object picked from an explorer menu: its AF identity and the
 * database it belongs to, both looked up through AFHelper. GetDatabaseInfo wraps that database in
 * the private DatabaseInfo.
 */
using System;
using OSIsoft.AF;
using OSIsoft.AF.UI;

namespace OSIsoft.AN.UI
{
    /// <summary>
    /// Tells the explorer add-ins what a menu's object is (its AF identity, collections included)
    /// and which database it belongs to.
    /// </summary>
    internal class ANObjectIdentifier : IANObjectIdentifier
    {
        public AFIdentity GetIdentity(object afObject)
        {
            return AFHelper.GetIdentity(afObject);
        }

        public IANDatabaseInfo GetDatabaseInfo(object afObject)
        {
            AFDatabase database = AFHelper.GetDatabase(afObject);
            // Callers get null, not an empty wrapper, when the object has no database.
            return database == null ? null : new DatabaseInfo(database);
        }

        private sealed class DatabaseInfo : IANDatabaseInfo
        {
            private readonly AFDatabase _database;

            public DatabaseInfo(AFDatabase database)
            {
                _database = database;
                // The PI System wrapper is built once here and reused by every read of PISystem.
                PISystem = new ANPISystem(database.PISystem);
            }

            public string Name => _database.Name;

            public Guid ID => _database.ID;

            /// <summary>
            /// Compares this database with its own PI System's configuration database.
            /// </summary>
            public bool IsConfigDatabase => _database == _database.PISystem.Databases.ConfigurationDatabase;

            public IANPISystem PISystem { get; }
        }
    }
}
