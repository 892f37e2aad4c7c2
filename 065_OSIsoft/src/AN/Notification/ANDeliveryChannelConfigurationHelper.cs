/*
 * Builds and caches a map from each delivery channel plug-in ID of one PI System to a
 * configuration manager, then answers lookups from it. The private builder discards the cache when
 * a PI System with a different ID is passed. For each plug-in it creates the type returned by the
 * plug-in's public static ConfigurationManagerType property, or the default manager otherwise, and
 * assigns the plug-in to it. The two internal methods then filter that map by the requested type T
 * or look up one entry by ID.
 */
using System;
using System.Collections.Generic;
using OSIsoft.AF;

namespace OSIsoft.AN.Notification
{
	internal static class ANDeliveryChannelConfigurationHelper
	{
		#region Internal Methods

		/// <summary>
		/// Keeps only managers that are a T, so the result is empty rather than null when none
		/// match; null comes back only when piSystem is null.
		/// </summary>
		internal static IList<T> GetDeliveryChannelConfigurationManagers<T>(PISystem piSystem) where T : class
		{
			var deliveryConfigurationManagers = GetDeliveryChannelManagers(piSystem);

			if (deliveryConfigurationManagers == null)
			{
				return null;
			}

			var customManagers = new List<T>();
			foreach (var kvp in deliveryConfigurationManagers)
			{
				if (kvp.Value is T)
				{
					customManagers.Add(kvp.Value as T);
				}
			}

			return customManagers;
		}

		/// <summary>
		/// Null results when piSystem is null, the ID has no entry (including plug-ins whose
		/// manager failed to load), or the stored manager is not a T.
		/// </summary>
		internal static T GetDeliveryChannelConfigurationManager<T>(PISystem piSystem, Guid deliveryChannelPluginId) where T : class
		{
			var deliveryConfigurationManagers = GetDeliveryChannelManagers(piSystem);

			if (deliveryConfigurationManagers == null)
			{
				return null;
			}
			
			IANDeliveryChannelConfigurationManager manager;

			if (deliveryConfigurationManagers.TryGetValue(deliveryChannelPluginId, out manager))
			{
				return manager as T;
			}

			return null;
		}

		#endregion

		#region Private Methods

		private static Dictionary<Guid, IANDeliveryChannelConfigurationManager> GetDeliveryChannelManagers(PISystem piSystem)
		{
			if (piSystem == null)
			{
				return null;
			}

			// Only one PI System is cached at a time, so alternating between two systems rebuilds
			// the map on every switch.
			if (piSystem.ID != _piSystemID)
			{
				_piSystemID = piSystem.ID;
				_configurationManagers = null;
			}

			if (_configurationManagers == null)
			{
				_configurationManagers = new Dictionary<Guid, IANDeliveryChannelConfigurationManager>();

				// Loop through all of the delivery channel plugins:
				foreach (var plugin in piSystem.DeliveryChannelPlugIns)
				{
					try
					{
						// Try and instantiate a custom configuration manager.  If it doesn't exist then instantiate our default:
						var deliveryConfiguration = InstantiateDeliveryChannelConfigurationManager(plugin);
						deliveryConfiguration = deliveryConfiguration ?? new ANDeliveryChannelConfigurationManagerDefault();
						if (deliveryConfiguration != null)
						{
							deliveryConfiguration.PlugIn = plugin;
							// Add throws on a repeated plug-in ID; that exception is caught and
							// logged below, so the first entry stays.
							_configurationManagers.Add(plugin.ID, deliveryConfiguration);
						}
					}
					catch (BadImageFormatException bfex)
					{
						_Logger.Warn(bfex, "Error loading configuration manager for delivery channel: '{0}' (ID: {1}).  This might indicate that the process architecture doesn't match the plugin or one of its dependencies.  For instance, if the delivery channel plug-in's Platform Target is x86 but it is loaded by a 64-bit service.",
						  plugin.Name,
						  plugin.ID);
					}
					catch (Exception ex)
					{
						_Logger.Warn(ex, "Error loading configuration manager for delivery channel: '{0}' (ID: {1}).",
						 plugin.Name,
						 plugin.ID);
					}
				}
			}

			return _configurationManagers;
		}

		private static IANDeliveryChannelConfigurationManager InstantiateDeliveryChannelConfigurationManager(AFPlugIn plugIn)
		{
			if (plugIn != null)
			{
				// If the property's value is not a Type, CreateInstance receives null and throws,
				// which the caller logs; a created object that does not implement the interface
				// yields null, so the default manager is used.
				var prop = plugIn.GetPlugInType().GetProperty(_messageConfigurationEditorType, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static);
				if (prop != null)
				{
					return Activator.CreateInstance(prop.GetValue(null, null) as Type) as IANDeliveryChannelConfigurationManager;
				}
			}

			return null;
		}

		#endregion

		#region Private Fields

		private static readonly NLog.Logger _Logger = NLog.LogManager.GetCurrentClassLogger();

		private const string _messageConfigurationEditorType = "ConfigurationManagerType";
		private static Guid _piSystemID = Guid.Empty;
		/// <summary>
		/// Null means the map must be built for _piSystemID on the next request.
		/// </summary>
		private static Dictionary<Guid, IANDeliveryChannelConfigurationManager> _configurationManagers = null;

		#endregion
	}
}
