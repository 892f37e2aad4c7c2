/*
 * Builds, per PISystem, a cache that maps each delivery channel plug-in ID to a
 * PlugInConfiguration found by reflection on the plug-in type. GetDeliveryChannelConfiguration
 * reads from this cache. The first lookup for a PISystem fills the cache through
 * GetDeliveryChannelManagers, which calls InstantiateDeliveryChannelConfigurationManager once per
 * plug-in; later lookups reuse the stored dictionary. A plug-in exposes either a static
 * EditorFactory, duck-typed to IEditorFactory, or a legacy ConfigurationManagerType whose instance
 * is wrapped in CompatibilityAdapter. Plug-ins that fail or expose neither still get an entry
 * whose EditorFactory is an ErrorDisplay.
 */
using System;
using System.Collections.Generic;
using OSIsoft.AF;
using System.Reflection;
using NLog;
using OSIsoft.PINotifications.DuckTypes;
using System.Runtime.CompilerServices;

namespace OSIsoft.PINotifications.Formatting.Compatibility
{
    internal static class ANDeliveryChannelConfigurationHelper
    {
        #region Fields
        private static readonly Logger _Logger = LogManager.GetCurrentClassLogger();
        private const string WarningOnBadImageFormatException = "Error loading configuration manager for delivery channel: '{0}' (ID: {1}). This might indicate that the process architecture doesn't match the plugin or one of its dependencies. For instance, if the delivery channel plug-in's Platform Target is x86 but it is loaded by a 64-bit service.";

        /// <summary>
        /// Storage for storing configuration handlers for each PI Systems for each plug-in that has them.
        /// </summary>
        private static readonly ConditionalWeakTable<PISystem, Dictionary<Guid, PlugInConfiguration>> _ConfigurationManagers = new ConditionalWeakTable<PISystem, Dictionary<Guid, PlugInConfiguration>>();

        /// <summary>
        /// These are the names of the public static members looked up on each plug-in type, and
        /// they must match what plug-ins declare.
        /// </summary>
        private const string MessageConfigurationEditorType = "ConfigurationManagerType";
        private const string EditorFactory = "EditorFactory";
        private const string IsGloballyConfigured = "IsGloballyConfigured";
        private const BindingFlags PublicStatic = BindingFlags.Static | BindingFlags.Public;
        #endregion

        /// <summary>
        /// Returns null when piSystem is null or when the ID was not among the system's delivery
        /// channel plug-ins when its cache was built. A plug-in added later is not seen for the
        /// same PISystem object.
        /// </summary>
        internal static PlugInConfiguration GetDeliveryChannelConfiguration(PISystem piSystem, Guid deliveryChannelPluginId)
        {
            var allConfigurationManagers = GetDeliveryChannelManagers(piSystem);
            if (allConfigurationManagers == null)
            {
                return null;
            }

            PlugInConfiguration configuration;
            if (allConfigurationManagers.TryGetValue(deliveryChannelPluginId, out configuration))
            {
                return configuration;
            }

            // If this wasn't found, it doesn't have a handler
            return null;
        }

        private static Dictionary<Guid, PlugInConfiguration> GetDeliveryChannelManagers(PISystem piSystem)
        {
            if (piSystem == null)
            {
                return null;
            }

            // ConditionalWeakTable keeps the dictionary only while the PISystem object is alive.
            // It stores one dictionary per PISystem even if the factory runs more than once
            // concurrently.
            return _ConfigurationManagers.GetValue(piSystem, p =>
            {
                var deliveryChannelCache = new Dictionary<Guid, PlugInConfiguration>();

                // Initialize the delivery channel plug-ins
                foreach (AFPlugIn plugIn in p.DeliveryChannelPlugIns)
                {
                    PlugInConfiguration deliveryChannelConfigurationCreateResult;
                    try
                    {
                        deliveryChannelConfigurationCreateResult = InstantiateDeliveryChannelConfigurationManager(plugIn);
                        // This branch is reached when the type has neither member. The replacement
                        // drops any IsGloballyConfigured delegate already found.
                        if (deliveryChannelConfigurationCreateResult.EditorFactory == null && deliveryChannelConfigurationCreateResult.LegacyInitializer == null)
                        {
                            _Logger.Info("Did not get an editorfactory or legacy DeliveryChannelConfigurationManager initializer");
                            deliveryChannelConfigurationCreateResult = new PlugInConfiguration()
                            {
                                EditorFactory = new ErrorDisplay(new Exception("Editor could not be found."))
                            };
                        }
                    }
                    catch (Exception e)
                    {
                        // A BadImageFormatException gets the process-architecture message. Every
                        // failure still yields an ErrorDisplay entry rather than leaving the
                        // plug-in out.
                        if (e is BadImageFormatException)
                        {
                            _Logger.Warn(e, WarningOnBadImageFormatException, plugIn.Name, plugIn.ID);
                        }
                        else
                        {
                            _Logger.Warn(e, "Error loading configuration manager for delivery channel: '{0}' (ID: {1}).", plugIn.Name, plugIn.ID);
                        }

                        deliveryChannelConfigurationCreateResult = new PlugInConfiguration
                        {
                            EditorFactory = new ErrorDisplay(e)
                        };
                    }
                    // Add sits outside the try, so a repeated plug-in ID would throw out of
                    // GetValue.
                    deliveryChannelCache.Add(plugIn.ID, deliveryChannelConfigurationCreateResult);
                }
                return deliveryChannelCache;
            });
        }

        /// <summary>
        /// Instantiates delivery channel configuration manager given the delivery channel plugin
        /// </summary>
        /// <param name="plugIn">Delivery channel plugin</param>
        /// <returns>Delivery channel configuration manager</returns>
        private static PlugInConfiguration InstantiateDeliveryChannelConfigurationManager(AFPlugIn plugIn)
        {
            var result = new PlugInConfiguration();
            var type = plugIn.GetPlugInType();

            // Only a public static method taking exactly one PISystem matches. If it does not
            // return bool, CreateDelegate throws, and the caller records an ErrorDisplay.
            var isGloballyConfiguredMethodInfo = type.GetMethod(IsGloballyConfigured, PublicStatic, null, new[] { typeof(PISystem) }, null);
            if (isGloballyConfiguredMethodInfo != null)
            {
                result.IsGloballyConfigured = (Func<PISystem, bool>)Delegate.CreateDelegate(typeof(Func<PISystem, bool>), isGloballyConfiguredMethodInfo);
            }

            // EditorFactory takes precedence: when it exists, ConfigurationManagerType is never
            // read.
            var editorFactoryPropertyInfo = type.GetProperty(EditorFactory, PublicStatic);
            if (editorFactoryPropertyInfo != null)
            {
                var uiEditorFactory = editorFactoryPropertyInfo.GetValue(null, null);
                result.EditorFactory = DuckType.Create<IEditorFactory>(uiEditorFactory);
                return result;
            }
            else
            {
                var messageConfigurationEditorTypeProperty = type.GetProperty(MessageConfigurationEditorType, PublicStatic);
                if (messageConfigurationEditorTypeProperty != null)
                {
                    #pragma warning disable S3011
                    #pragma warning disable S3241
                    // If the value is not a Type, the as cast yields null, so
                    // Activator.CreateInstance throws and the caller catches it.
                    var initializer = Activator.CreateInstance(messageConfigurationEditorTypeProperty.GetValue(null, null) as Type);
                    result.LegacyInitializer = DuckType.Create<IPlugInInitialization>(initializer);
                    // The initializer gets its plug-in before CompatibilityAdapter wraps the same
                    // instance.
                    result.LegacyInitializer.PlugIn = plugIn;

                    result.EditorFactory = new CompatibilityAdapter(initializer);
                    return result;
                }
                #pragma warning restore S3241
                #pragma warning restore S3011
            }

            // At this point only IsGloballyConfigured may be set, and the caller replaces this
            // result with an ErrorDisplay.
            return result;
        }
    }
}
