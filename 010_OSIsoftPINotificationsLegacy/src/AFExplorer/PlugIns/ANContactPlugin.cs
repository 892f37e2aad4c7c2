using System;
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.UI.AFExplorer;
using OSIsoft.PINotifications.Legacy.Common.UI;

namespace OSIsoft.PINotifications.Legacy.AFExplorer.PlugIns
{
    /// <summary>
    /// Main Contact plugin class.
    /// </summary>
    public sealed class ANContactPlugin : AFExplorerPlugIn, IDisposable
    {
        /// <summary>
        /// Gets the helper that handles compatibility with the server version.
        /// </summary>
        public ICompatibilityHelper CompatibilityHelper
        {
            get
            {
                return _compatibilityHelper;
            }
        }

        /// <summary>
        /// Sets the database with which the plugIn should work. Since plugins are a singleton,
        /// the plugin must be prepared to change configurations with the database.
        /// </summary>
        public override AFDatabase Database
        {
            get
            {
                return base.Database;
            }
            set
            {
                // The compatibility server version is read from the new database, so a null value
                // throws here after the base and palette have already been updated.
                base.Database = value;
                _palette.Database = value;
                _compatibilityHelper.ServerVersion = Database.PISystem.ServerVersion;
            }
        }

        /// <summary>
        /// Initialize the plugin with the parent form that will host the navigator.
        /// Use to pass event handlers for "merge" functionality.
        /// </summary>
        /// <param name="parentForm">The parent form.</param>
        public override void Initialize(Form parentForm)
        {
            base.Initialize(parentForm);

            // One compatibility helper is shared by the navigator, the palette and their controls,
            // so a server version set here reaches all of them.
            _compatibilityHelper = new OSIsoft.PINotifications.Legacy.Common.UI.CompatibilityHelper(string.Empty);
            _contactNavigator = new ANContactNavigatorPlugin(this) { CompatibilityHelper = CompatibilityHelper };

            // An existing palette registered with the host is reused; a new one is created only
            // when none is found.
            _palette = GetPalettePlugIn(typeof(ANContactPalettePlugIn)) as ANContactPalettePlugIn;
            if (_palette == null)
            {
                _palette = new ANContactPalettePlugIn(this) { CompatibilityHelper = CompatibilityHelper };
            }
            else
            {
                _palette.CompatibilityHelper = CompatibilityHelper;
            }
        }

        internal ANContactPalettePlugIn PalettePlugIn 
        {
            get
            {
                return _palette;
            }
        }

        #region IDisposable Members

        public void Dispose()
        {
            if (_contactNavigator != null)
            {
                _contactNavigator.Dispose();
            }

            if (_palette != null)
            {
                _palette.Dispose();
            }
        }

        #endregion

        #region Fields

        OSIsoft.PINotifications.Legacy.Common.UI.CompatibilityHelper _compatibilityHelper = null;
        ANContactPalettePlugIn _palette = null;
        private ANContactNavigatorPlugin _contactNavigator;

        #endregion
    }
}
