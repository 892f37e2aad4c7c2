using System.Collections.ObjectModel;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// Represents a collection of AF ObjectTypes.
    /// </summary>
    /// <remarks>This class is derived from KeyedCollection.</remarks>
    /// <exclude/>
    public class AFCategoriesCollection : KeyedCollection<AFIdentity, AFCategories>
    {
        /// <summary>
        /// Represents instances of the <see cref="AFCategoriesCollection" /> class.
        /// </summary>
        /// <param name="database"></param>
        public AFCategoriesCollection(AFDatabase database)
        {
            // Adding an item whose identity repeats an existing key throws, since keys must be
            // unique.
            databaseOrPISystem = database;
            // the order of this list corresponds to which types should be listed 
            // first in security dialogs
            base.Add(database.AnalysisCategories);
            base.Add(database.AttributeCategories);
            base.Add(database.ElementCategories);
            // Notification rule categories are added only when the server supports that feature.
            if (database.PISystem.Supports(PISystemFeatures.NotificationRule))
                base.Add(database.NotificationRuleCategories);
            base.Add(database.ReferenceTypeCategories);
            base.Add(database.TableCategories);
        }

        /// <summary>
        /// Starts empty; items are added later by the caller.
        /// </summary>
        internal AFCategoriesCollection(PISystem system)
        {
            databaseOrPISystem = system;
        }

        /// <summary>
        /// Gets the associated Server of the ObjectTypes.
        /// </summary>
        /// <value>The Server.</value>
        public PISystem PISystem
        {
            get 
            {
                var dataBase = databaseOrPISystem as AFDatabase;
                // Resolves to the database's server when built from a database, else the server
                // given directly.
                return dataBase != null ? dataBase.PISystem : databaseOrPISystem as PISystem; 
            }
        }

        /// <summary>
        /// Gets the associated AFDatabase of the ObjectTypes, if any.
        /// </summary>
        /// <value>
        /// The AFDatabase.
        /// </value>
        public AFDatabase Database
        {
            // Null when built from a server alone.
            get { return databaseOrPISystem as AFDatabase; }
        }

        /// <summary>
        /// Gets the AFIdentity of the ObjectTypes.
        /// </summary>
        /// <value>The AFIdentity.</value>
        public AFIdentity Identity
        {
            // Always the same predefined identity, whatever the collection holds.
            get { return AFIdentity.CategoriesCollection; }
        }


        /// <summary>
        /// Retrieve the key (name) for the item passed in.
        /// </summary>
        /// <remarks>This Names are AFIdentity values (AnalysisCategories, AttributeCategories, ElementCategories,...</remarks>
        /// <param name="item">The item to retrieve the key from.</param>
        /// <returns>The key for the item.</returns>
        protected override AFIdentity GetKeyForItem(AFCategories item)
        {
            // Each category list is keyed by its own identity, so lookups go by identity, not
            // name.
            return item.Identity;
        }

        /// <summary>
        /// The PISystem or the AFDatabase, depending on which constructor was called.
        /// </summary>
        private object databaseOrPISystem;
    }
}
