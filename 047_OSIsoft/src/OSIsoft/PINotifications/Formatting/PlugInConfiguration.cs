using OSIsoft.AF;
using OSIsoft.PINotifications.Formatting.Compatibility;
using System;

namespace OSIsoft.PINotifications.Formatting
{
	/// <summary>
	/// Internal plug-in configuration
	/// </summary>
	class PlugInConfiguration
	{
		/// <summary>
		/// IsGloballyConfigured must never be null, because callers invoke it with a PI System
		/// without first checking it.
		/// </summary>
		public PlugInConfiguration()
		{
			// By default, no additional global configuration is needed
			IsGloballyConfigured = (piSystem) => true;
		}

		public IEditorFactory EditorFactory { get; set; }

		public IPlugInInitialization LegacyInitializer { get; set; }

		public Func<PISystem, bool> IsGloballyConfigured { get; set; }
	}
}
