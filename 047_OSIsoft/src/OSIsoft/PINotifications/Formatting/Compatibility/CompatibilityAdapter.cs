/*
 * Adapts a legacy configuration manager object to IEditorFactory by creating an instance of the
 * editor type it reports.
 */
using System;
using System.CodeDom.Compiler;
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.UI;
using Microsoft.CSharp;

namespace OSIsoft.PINotifications.Formatting.Compatibility
{
    class CompatibilityAdapter : IEditorFactory
    {
        readonly object _version285ConfigManager;
        private readonly ILegacyMessageConfigurationManager _configManager;

        public CompatibilityAdapter(object configMananger)
        {
            _version285ConfigManager = configMananger;
            _configManager = DuckTypes.DuckType.Create<ILegacyMessageConfigurationManager>(configMananger);
        }

        public object GetEditor()
        {
            // If the manager has no GetEditorType method, the proxy returns null and
            // CreateInstance throws ArgumentNullException.
            return Activator.CreateInstance(_configManager.GetEditorType());
        }
    }
}
