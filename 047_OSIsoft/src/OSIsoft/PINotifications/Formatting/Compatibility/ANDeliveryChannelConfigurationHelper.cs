/*
 * Works out how each delivery channel plug-in of a PISystem supplies its configuration editor, and
 * caches the result per PISystem. Each plug-in type is inspected by reflection for a static
 * EditorFactory property, or else a legacy ConfigurationManagerType property whose type is
 * instantiated and adapted, plus an optional IsGloballyConfigured(PISystem) method. A plug-in that
 * throws while loading, or offers neither property, gets an ErrorDisplay editor, and the remaining
 * plug-ins still load.
 */
using NLog;
using OSIsoft.AF;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace OSIsoft.PINotifications.Formatting.Compatibility
{
    internal static class ANDeliveryChannelConfigurationHelper
    {
        
        const string WarningOnBadImageFormatException = 
            "Error loading configuration manager for delivery channel: '{0}' (ID: {1}). " +
            "This might indicate that the process architecture doesn't match the plugin or one of its dependencies. " +
            "For instance, if the delivery channel plug-in's Platform Target is x86 but it is loaded by a 64-bit service.";

        const string MessageConfigurationEditorType = "ConfigurationManagerType";
        const string EditorFactory = "EditorFactory";
        const string IsGloballyConfigured = "IsGloballyConfigured";
        const BindingFlags PublicStatic = BindingFlags.Public | BindingFlags.Static;

        /// <summary>
        /// Returns null for a null PISystem or for an ID with no loaded plug-in. The first call for
        /// a PISystem loads all of its plug-ins.
        /// </summary>
        internal static PlugInConfiguration GetDeliveryChannelConfiguration(PISystem piSystem, Guid deliveryChannelPluginId)
        {
            var configurationManagers = GetDeliveryChannelManagers(piSystem);
            if (configurationManagers == null)
                return null;
            if (configurationManagers.TryGetValue(deliveryChannelPluginId, out PlugInConfiguration plugInConfiguration))
                return plugInConfiguration;
            return null;
        }

        static readonly Logger _Logger = LogManager.GetCurrentClassLogger();
        
        /// <summary>
        /// Keyed weakly, so an entry goes away when its PISystem is collected. While the PISystem
        /// is alive, the set built on first use is kept, so plug-ins added later are not seen.
        /// </summary>
        static readonly ConditionalWeakTable<PISystem, Dictionary<Guid, PlugInConfiguration>> _ConfigurationManagers = new ConditionalWeakTable<PISystem, Dictionary<Guid, PlugInConfiguration>>();

        static Dictionary<Guid, PlugInConfiguration> GetDeliveryChannelManagers(PISystem piSystem)
        {
            if (piSystem == null)
                return null;
            return _ConfigurationManagers.GetValue(piSystem, p =>
            {
                Dictionary<Guid, PlugInConfiguration> managers = new Dictionary<Guid, PlugInConfiguration>();

                foreach (AFPlugIn plugIn in p.DeliveryChannelPlugIns)
                {
                    PlugInConfiguration configurationManager;
                    try
                    {
                        configurationManager = InstantiateDeliveryChannelConfigurationManager(plugIn);
                        // A type with neither property comes back as an empty configuration. It is
                        // replaced here, which also drops any IsGloballyConfigured delegate that
                        // was found.
                        if (configurationManager.EditorFactory == null && configurationManager.LegacyInitializer == null)
                        {
                            _Logger.Info("Did not get an editorfactory or legacy DeliveryChannelConfigurationManager initializer");
                            configurationManager = new PlugInConfiguration() { EditorFactory = new ErrorDisplay(new Exception("Editor could not be found.")) };
                        }
                    }
                    catch (Exception ex)
                    {
                        if (ex is BadImageFormatException)
                            _Logger.Warn(ex, WarningOnBadImageFormatException, plugIn.Name, plugIn.ID);
                        else
                            _Logger.Warn(ex, "Error loading configuration manager for delivery channel: '{0}' (ID: {1}).", plugIn.Name, plugIn.ID);
                        configurationManager = new PlugInConfiguration() { EditorFactory = new ErrorDisplay(ex) };
                    }
                    // Add sits outside the try, so two plug-ins with the same ID throw
                    // ArgumentException out of the whole lookup.
                    managers.Add(plugIn.ID, configurationManager);
                }

                return managers;
            });
        }

        static PlugInConfiguration InstantiateDeliveryChannelConfigurationManager(AFPlugIn plugIn)
        {
            PlugInConfiguration config = new PlugInConfiguration();
            var type = plugIn.GetPlugInType();
            var isGloballyConfiguredMethod = type.GetMethod(IsGloballyConfigured, PublicStatic, null, new Type[] { typeof(PISystem) }, null);
            if (isGloballyConfiguredMethod != null)
            {
                // CreateDelegate throws if the method does not return bool. The caller catches
                // that and shows an error editor instead.
                var d = (Func<PISystem, bool>)Delegate.CreateDelegate(typeof(Func<PISystem, bool>), isGloballyConfiguredMethod);
                config.IsGloballyConfigured = d;
            }

            // This is checked before the legacy property, so a type with both uses EditorFactory.
            // A null property value makes DuckType.Create throw, which the caller catches.
            PropertyInfo editorFactoryProperty = type.GetProperty(EditorFactory, PublicStatic);
            if (editorFactoryProperty != null)
            {
                object factory = editorFactoryProperty.GetValue(null, null);
                config.EditorFactory = DuckTypes.DuckType.Create<IEditorFactory>(factory);
                return config;
            }

            PropertyInfo messageConfigurationEditorTypeProperty = type.GetProperty(MessageConfigurationEditorType, PublicStatic);
            if (messageConfigurationEditorTypeProperty != null)
            {
                // Needs a public parameterless constructor. A property value that is not a Type
                // becomes null here and makes CreateInstance throw.
                object width285ConfigManager = Activator.CreateInstance(messageConfigurationEditorTypeProperty.GetValue(null, null) as Type);
                config.LegacyInitializer = DuckTypes.DuckType.Create<IPlugInInitialization>(width285ConfigManager);
                // This goes through the proxy. It reaches the object's public PlugIn setter if one
                // exists and is silently skipped otherwise.
                config.LegacyInitializer.PlugIn = plugIn;
                config.EditorFactory = new CompatibilityAdapter(width285ConfigManager);
                return config;
            }

            return config;
        }
    }
}
