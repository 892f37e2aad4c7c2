using OSIsoft.AF;

namespace PIAFBuilder
{
    /// <summary>
    /// Base Builder preferences settings class.
    /// </summary>
    internal class BuilderSettings
    {
        /// <summary>
        /// Constructor
        /// </summary>
        internal BuilderSettings() : this(string.Empty)
        {
        }
        /// <summary>
        /// Empty means the settings are not tied to any registry key.
        /// </summary>
        protected string persistRegKeyName = string.Empty;
        /// <summary>
        /// Constructor
        /// </summary>
        internal BuilderSettings(string regKeyName)
        {
            // If the specified registry key is defined. load the value from it.
            if (!string.IsNullOrEmpty(regKeyName))
            {
                // Load runs before the key name is stored, so an override reading
                // PersistRegKeyName during Load still sees the empty value.
                Load(regKeyName);
                persistRegKeyName = regKeyName;
            }
        }
        /// <summary>
        /// Marks if the settings are dirty and not saved.
        /// </summary>
        protected bool dirty;
        /// <summary>
        /// Access the dirty flag.
        /// </summary>
        internal bool IsDirty
        {
            get { return dirty; }
            set { dirty = value; }
        }
        /// <summary>
        /// The registry key where the values will be persisted.
        /// </summary>
        protected string PersistRegKeyName
        {
            get
            {
                return persistRegKeyName;
            }
        }
        /// <summary>
        /// Load the data for the settings entity from the specified registry key in the hkcu.
        /// </summary>
        /// <param name="regKeyName">The registry key </param>
        internal virtual void Load(string regKeyName)
        {
        }
        /// <summary>
        /// Save the data for the settings entity from the specified registry key in the hkcu.
        /// </summary>
        internal virtual void Save()
        {
            // Derived classes that persist values should call this base method after saving so the
            // dirty flag is cleared.
            IsDirty = false;
        }
    }
}
