using System;
using OSIsoft.AF;
using OSIsoft.PINotifications.DuckTypes;

namespace OSIsoft.PINotifications.Formatting.Compatibility
{
    /// <summary>
    /// Wraps an older configuration manager so it can be used as an IEditorFactory.
    /// </summary>
    internal class CompatibilityAdapter : IEditorFactory
    {
        private readonly object _version285ConfigManager;
        private readonly ILegacyMessageConfigurationManager _configManager;

        public CompatibilityAdapter(object configMananger)
        {
            _version285ConfigManager = configMananger;
            // Duck-typed once here; every GetEditor call then asks the manager for its editor
            // type.
            _configManager = DuckType.Create<ILegacyMessageConfigurationManager>(configMananger);
        }

        public object GetEditor()
        {
            // The legacy messageconfigeditors were kept open and we had to close the window with a hack.
            // We do not need to store it in a static variable it seems. At this point we have the new
            // delivery configuration editor available. Let's save lifetime complexity and just instantiate
            // it every time we need it.
            return Activator.CreateInstance(_configManager.GetEditorType());
        }
    }
}
