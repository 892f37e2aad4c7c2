using System;
using System.Collections.Generic;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.PI;
using OSIsoft.AF.Search;
using OSIsoft.AF.Diagnostics;

namespace OSIsoft.AN
{
    /// <summary>
    /// This class provides the methods to configure the Alert Notification System.
    /// Configuration Strings take the form:
    /// <code>
    /// &lt;name&gt;&lt;innerseparator&gt;&lt;value&gt;[&lt;outerseparator&gt;&lt;name&gt;&lt;innerseparator&gt;&lt;value&gt;[&lt;outerseparator&gt;&lt;name&gt;&lt;innerseparator&gt;&lt;value&gt;...]]
    /// </code>
    /// The inner separator is typically '=' and the outer separtor is typically ';'
    /// </summary>
    public sealed class ANConfigurationManager
    {
        //Static Variables
        private static PISystem _system;
        private static AFDatabase _configurationDatabase;
        private static AFElement _PIANOElement;

        /// <summary>
        /// This is the name of the element holding all the configurable attributes for the delivery format.
        /// </summary>
        internal const string _elementName = "PIANO";

        /// <summary>
        /// The name of the element in the element template for PIANO which holds notification state attributes.
        /// </summary>
        private const string _notificationStateGroupsElementName = "NotificationStateGroups";

        /// <summary>
        /// This is the name of the Element in the element template for PIANO which holds the attributes which are assigned to each notification state.
        /// </summary>
        private const string _notificationStatesAttributeName = @"D7ADE86DC32C4353A09434608FAEA17D";

        /// <summary>
        /// The name of the element in the element template for PIANO which holds the wcf configuration for the PINotificationsService.
        /// </summary>
        private const string _wcfConfigurationElementName = "WCFService";

        /// <summary>
        /// The name of the element in the element template for PIANO which holds the delivery format parameters for PIDEF and XMLDELIVERY.
        /// </summary>
        internal const string _deliveryFormatsConfigurationElementName = "DeliveryFormats";

        /// <summary>
        /// This is the name of the element in the element template holding management configuration for history tag deletion.
        /// </summary>
        private const string _historyTagDeletionManagementElementName = "HistoryTagDeletion";

        //Constructors
        private ANConfigurationManager()
        {
        }

        //Static Methods

        // Getter Methods

        /// <summary>
        /// Gets a string representation of the requested parameter.
        /// </summary>
        /// <param name="system">The PISystem we are connected to.</param>
        /// <param name="name">The name of the property we wish to retrieve.</param>
        /// <returns>The value of the property requested.</returns>
        public static string GetString(PISystem system, string name)
        {
            SetSystem(system);
            AFAttribute propertyAttribute = GetAttribute(name);
            if (propertyAttribute == null)
            {
                //we are caching, and may not have the latest copy if this fails, try it again after a refresh.
                if (_PIANOElement != null)
                    _PIANOElement.Refresh();
                propertyAttribute = GetAttribute(name);

                if (propertyAttribute == null)
                    throw new ANException(String.Format("The property {0} does not exist", name));

            }
            return GetStringFromAttribute(propertyAttribute, name);
        }

        /// <summary>
        /// Gets a string representation of the requested parameter defined for the specified plugin.
        /// </summary>
        /// <param name="system">The PISystem we are connected to.</param>
        /// <param name="pluginType">The plugin type we are getting the parameter for.</param>
        /// <param name="plugin">The GUID of the plugin we are getting the parameter for.</param>
        /// <param name="name">The name of the parameter we are requesting.</param>
        /// <returns>The string value of the parameter.</returns>
        public static string GetString(PISystem system, OSIsoft.AF.AFPlugIn.PlugInType pluginType, Guid plugin, string name)
        {
            SetSystem(system);
            AFElement pluginElement = null;
            AFAttribute propertyAttribute = GetAttribute(pluginType, plugin, name, out pluginElement);
            if (propertyAttribute == null)
            {
                //we are caching, and may not have the latest copy if this fails, try it again after a refresh.
                if (_PIANOElement != null)
                    _PIANOElement.Refresh();
                propertyAttribute = GetAttribute(pluginType, plugin, name, out pluginElement);
                if (propertyAttribute == null)
                    throw new ANException(String.Format("The property {0} does not exist in the plugin with the GUID {1}", name, plugin));
            }

            return GetStringFromAttribute(propertyAttribute, name);
        }

        /// <summary>
        /// Gets a list of the configurable parameters available.
        /// </summary>
        /// <param name="system">The PISystem we are connected to.</param>
        /// <returns>An AFAttributeList of the configurable parameters.</returns>
        public static AFAttributeList GetConfigurableItems(PISystem system)
        {
            SetSystem(system);
            if (LoadDatabase())
            {
                if (_PIANOElement != null)
                {
                    // Null means the configuration database, its OSIsoft element or the PIANO
                    // element could not be reached.
                    return new AFAttributeList(_PIANOElement.Attributes);
                }
            }
            // if something does not go right, return null.
            return null;
        }

        //Add and Remove Methods
        /// <summary>
        /// Adds a property with the specified type and value.  If the property already exists
        /// the operation fails and an exception is thrown.
        /// </summary>
        /// <param name="system">The PISystem we are connected to.</param>
        /// <param name="name">The name of the property to create</param>
        /// <param name="value">The string value of the property to use.</param>
        public static void AddString(PISystem system, string name, string value)
        {
            SetSystem(system);
            AFValue afValue = new AFValue();

            // If the database or the PIANO element cannot be loaded, this returns without adding
            // anything and without throwing.
            if (LoadDatabase())
            {
                if (_PIANOElement != null)
                {
                    if (_PIANOElement.Attributes[name] == null)
                    {
                        AFAttribute propertyAttribute = _PIANOElement.Attributes.Add(name);
                        propertyAttribute.Type = typeof(String);
                        afValue.Value = value;
                        propertyAttribute.SetValue(afValue);
                        // Changes are checked in at once, so each call is saved on its own.
                        _PIANOElement.CheckIn();
                        _configurationDatabase.CheckIn();
                    }
                    else
                        throw new ANException(String.Format("The property {0} already exists", name));

                }
            }
        }

        /// <summary>
        /// Adds a property with the specified Plugin Type and GUID and string.  If the property already exists
        /// the operation fails and an exception is thrown.
        /// </summary>
        /// <param name="system">The PISystem we are connected to.</param>
        /// <param name="pluginType">The OSIsoft.AF.PlugIn type for which you want to configure the parameter.</param>
        /// <param name="plugin">The pluginType specific GUID of the specific plugin for which you want to configure the parameter.</param>
        /// <param name="name">The name of the parameter you wish to create.</param>
        /// <param name="value">The string value of the parameter.</param>
        public static void AddString(PISystem system, OSIsoft.AF.AFPlugIn.PlugInType pluginType, Guid plugin, string name, string value)
        {
            SetSystem(system);
            AFElement pluginTypeElement = null;
            AFElement pluginElement = null;
            AFValue afValue = new AFValue();

            if (LoadDatabase() && _PIANOElement != null)
            {
                // Find or create the PluginType element
                pluginTypeElement = _PIANOElement.Elements[pluginType.ToString()];
                // Plugin settings live at PIANO / plugin type name / plugin GUID / name, with the
                // GUID in its hyphenated text form. Missing levels are created and checked in one
                // at a time before the attribute is added.
                if (pluginTypeElement == null)
                {
                    pluginTypeElement = _PIANOElement.Elements.Add(pluginType.ToString());
                    pluginTypeElement.CheckIn();
                    _configurationDatabase.CheckIn();
                }

                // Find or create the Plugin element
                pluginElement = pluginTypeElement.Elements[plugin.ToString()];
                if (pluginElement == null)
                {
                    pluginElement = pluginTypeElement.Elements.Add(plugin.ToString());
                    pluginElement.CheckIn();
                    _configurationDatabase.CheckIn();
                }

                // Create the new string property attribute
                if (pluginElement.Attributes[name] == null)
                {
                    AFAttribute propertyAttribute = pluginElement.Attributes.Add(name);
                    propertyAttribute.Type = typeof(String);
                    afValue.Value = value;
                    propertyAttribute.SetValue(afValue);
                    pluginElement.CheckIn();
                    _configurationDatabase.CheckIn();
                }
                else
                    throw new ANException(String.Format("The property {0} already exists in the plugin with the GUID {1}", name, plugin.ToString()));
            }
        }

        /// <summary>
        /// Adds a property with the specified type and string value.  The force parameter is
        /// a boolean used to determine if the property should be replaced if it already exists.
        /// </summary>
        /// <param name="system">The PISystem we are connected to.</param>
        /// <param name="name">The name of the property to create or replace.</param>
        /// <param name="value">The value of the property to create or replace.</param>
        /// <param name="force">A boolean flag, set to true to force replacement of an existing value.</param>
        public static void AddString(PISystem system, string name, string value, bool force)
        {
            if (force)
            {
                // ContainsString refreshes and looks again before answering, so a property added
                // elsewhere since the cache was filled is replaced rather than added a second
                // time.
                if (ContainsString(system, name))
                    ReplaceString(system, name, value);
                else
                    AddString(system, name, value);
            }
            else
                AddString(system, name, value);
        }

        /// <summary>
        /// Adds a property with the specified Plugin Type, GUID and string value.  The force parameter is
        /// a boolean used to determine if the property should be replaced if it already exists.
        /// </summary>
        /// <param name="system">The PISystem we are connected to.</param>
        /// <param name="pluginType">The OSIsoft.AF.PlugIn type for which you want to configure the parameter.</param>
        /// <param name="plugin">The pluginType specific GUID of the specific plugin for which you want to configure the parameter.</param>
        /// <param name="name">The name of the parameter you wish to create.</param>
        /// <param name="value">The string value of the parameter.</param>
        /// <param name="force">A boolean flag, set to true to force replacement of an existing value.</param>
        public static void AddString(PISystem system, OSIsoft.AF.AFPlugIn.PlugInType pluginType, Guid plugin, string name, string value, bool force)
        {
            if (force)
            {
                try
                {
                    // Any failure in replacing, not only a missing property, leads to an add. If
                    // the property exists and the replace failed for another reason, the add then
                    // throws that it already exists.
                    ReplaceString(system, pluginType, plugin, name, value);
                }
                catch
                {
                    AddString(system, pluginType, plugin, name, value);
                }
            }
            else
                AddString(system, pluginType, plugin, name, value);
        }

        /// <summary>
        /// Removes the Configurable Item.
        /// </summary>
        /// <param name="system">The PISystem we are connected to.</param>
        /// <param name="name">The name of the property to remove.</param>
        public static void RemoveString(PISystem system, string name)
        {
            RemoveString(system, name, true);
        }

        /// <summary>
        /// Removes the configurable item.
        /// </summary>
        /// <param name="system">The PISystem we are connected to.</param>
        /// <param name="name">The name of the property to remove.</param>
        /// <param name="throwIfNotFound">A boolean which if set to true, then the method will throw the error if the item is not found,  If false and the item is not found, the method will just return.</param>
        public static void RemoveString(PISystem system, string name, bool throwIfNotFound)
        {
            SetSystem(system);
            AFAttribute propertyAttribute = GetAttribute(name);
            if (propertyAttribute != null)
            {
                _PIANOElement.Attributes.Remove(propertyAttribute);
                _PIANOElement.CheckIn();
                _configurationDatabase.CheckIn();
            }
            else if (throwIfNotFound)
                throw new ANException(String.Format("The property {0} does not exist", name));
        }

        /// <summary>
        /// Removes a property with the specified Plugin Type, GUID and name.
        /// </summary>
        /// <param name="system">The PISystem we are connected to.</param>
        /// <param name="pluginType">The OSIsoft.AF.PlugIn type for which you want to configure the parameter.</param>
        /// <param name="plugin">The pluginType specific GUID of the specific plugin for which you want to configure the parameter.</param>
        /// <param name="name">The name of the parameter to remove.</param>
        public static void RemoveString(PISystem system, OSIsoft.AF.AFPlugIn.PlugInType pluginType, Guid plugin, string name)
        {
            SetSystem(system);
            AFElement pluginElement = null;
            AFAttribute propertyAttribute = GetAttribute(pluginType, plugin, name, out pluginElement);
            if (propertyAttribute != null)
            {
                pluginElement.Attributes.Remove(propertyAttribute);
                _configurationDatabase.CheckIn();
            }
            else
                throw new ANException(String.Format("The property {0} does not exist in the plugin with the GUID: {1}", name, plugin.ToString()));
        }

        /// <summary>
        /// Replaces an existing property with a new property value.
        /// </summary>
        /// <param name="system">The PISystem we are connected to.</param>
        /// <param name="name">The name of the property to replace.</param>
        /// <param name="value">The string value of the property to replace.</param>
        public static void ReplaceString(PISystem system, string name, string value)
        {
            SetSystem(system);
            AFAttribute propertyAttribute = GetAttribute(name);
            AFValue afValue = new AFValue();
            if (propertyAttribute != null)
            {
                // The type is set to String before the value, so a property created with another
                // type stores the new text as a string.
                propertyAttribute.Type = typeof(String);
                afValue.Value = value;
                propertyAttribute.SetValue(afValue);
                _configurationDatabase.CheckIn();
            }
            else
                throw new ANException(String.Format("The property {0} does not exist", name));
        }

        /// <summary>
        /// Replaces an existing property with a new property value.
        /// </summary>
        /// <param name="system">The PISystem we are connected to.</param>
        /// <param name="pluginType">The OSIsoft.AF.PlugIn type for which you want to configure the parameter.</param>
        /// <param name="plugin">The pluginType specific GUID of the specific plugin for which you want to configure the parameter.</param>
        /// <param name="name">The name of the parameter you wish to replace.</param>
        /// <param name="value">The string value of the parameter.</param>
        public static void ReplaceString(PISystem system, OSIsoft.AF.AFPlugIn.PlugInType pluginType, Guid plugin, string name, string value)
        {
            SetSystem(system);
            AFElement pluginElement;
            AFAttribute propertyAttribute = GetAttribute(pluginType, plugin, name, out pluginElement);
            AFValue afValue = new AFValue();
            if (propertyAttribute != null)
            {
                propertyAttribute.Type = typeof(String);
                afValue.Value = value;
                propertyAttribute.SetValue(afValue);
                _configurationDatabase.CheckIn();
            }
            else
                throw new ANException(String.Format("The property {0} does not exist in the plugin with the GUID: {1}", name, plugin.ToString()));
        }

        /// <summary>
        /// Checks if the specified attribute has been defined.
        /// </summary>
        /// <param name="system">The PISystem we are connected to.</param>
        /// <param name="name">The name of the property.</param>
        /// <returns>A bool value defining if the property is defined.</returns>
        public static bool ContainsString(PISystem system, string name)
        {
            SetSystem(system);
            if (GetAttribute(name) == null)
            {
                //we are caching, and may not have the latest copy if this fails, try it again after a refresh.
                if (_PIANOElement != null)
                    _PIANOElement.Refresh();
                if (GetAttribute(name) == null)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Checks if the specified attribute has been defined for the specified plugin type and GUID.
        /// </summary>
        /// <param name="system">The PISystem we are connected to.</param>
        /// <param name="pluginType">The OSIsoft.AF.PlugIn type for which you want to configure the parameter.</param>
        /// <param name="plugin">The pluginType specific GUID of the specific plugin for which you want to configure the parameter.</param>
        /// <param name="name">The name of the parameter.</param>
        /// <returns>A bool value defining if the plugin/property combination is defined.</returns>
        public static bool ContainsString(PISystem system, OSIsoft.AF.AFPlugIn.PlugInType pluginType, Guid plugin, string name)
        {
            SetSystem(system);
            AFElement pluginElement;
            if (GetAttribute(pluginType, plugin, name, out pluginElement) == null)
            {
                //we are caching, and may not have the latest copy if this fails, try it again after a refresh.
                if (_PIANOElement != null)
                    _PIANOElement.Refresh();
                if (GetAttribute(pluginType, plugin, name, out pluginElement) == null)
                    return false;
            }
            return true;
        }

        internal static AFElement GetDeliveryFormatsConfigurationElement(PISystem system, bool createIfAbsent)
        {
            SetSystem(system);
            if (LoadDatabase(createIfAbsent))
            {
                // The element is refreshed before its child list is read, so an element added by
                // another client is found instead of being created again.
                _PIANOElement.Refresh();
                if (_PIANOElement.Elements.Contains(_deliveryFormatsConfigurationElementName))
                {
                    AFElement fe = _PIANOElement.Elements[_deliveryFormatsConfigurationElementName];
                    fe.Refresh();
                    return fe;
                }
                else
                {
                    // Without createIfAbsent, a missing element gives null, as does a database
                    // that cannot be loaded.
                    if (createIfAbsent)
                    {
                        AFElement fe = _PIANOElement.Elements.Add(_deliveryFormatsConfigurationElementName);
                        fe.CheckIn();
                        _PIANOElement.CheckIn();
                        return fe;
                    }
                }
            }
            return null;
        }

        // Helper Methods
        private static void SetSystem(PISystem system)
        {
            if (system == null)
                throw new ANException("The PISystem can not be null");

            // The cache is dropped when a different PISystem is passed or the current one reports
            // it is not connected. On the first call _system is null, so the first test is true
            // and ConnectionInfo is never read. A null ConnectionInfo counts as connected.
            if ((_system != system) ||
                ((_system.ConnectionInfo != null) && !_system.ConnectionInfo.IsConnected))
            {
                _system = system;
                _configurationDatabase = null;
                _PIANOElement = null;
            }
            return;
        }

        private static bool LoadDatabase()
        {
            return LoadDatabase(true);
        }

        /// <summary>
        /// This needs a configuration database that already holds an element named OSIsoft. That
        /// element is never created here, so without it this returns false. createItemsIfAbsent
        /// only matters while PIANO is not yet cached.
        /// </summary>
        private static bool LoadDatabase(bool createItemsIfAbsent)
        {
            //see if we have a configuration database.
            if (_configurationDatabase == null)
                _configurationDatabase = _system.Databases.ConfigurationDatabase;

            //see if we have the PIANO element in the database
            if (_configurationDatabase != null && _configurationDatabase.Elements.Contains("OSIsoft"))
            {
                // PIANO is looked up only once per cached system. After that, true is returned
                // without checking again until SetSystem clears the cache.
                if (_PIANOElement == null)
                {
                    _PIANOElement = _configurationDatabase.Elements["OSIsoft"].Elements[_elementName];

                    if ((_PIANOElement == null) && (createItemsIfAbsent))
                    {
                        _PIANOElement = _configurationDatabase.Elements["OSIsoft"].Elements.Add(_elementName);
                        _configurationDatabase.CheckIn();
                    }
                    if (_PIANOElement == null)
                        return false;
                    else
                        return true;
                }
                else
                    return true;
            }
            else
                return false;
        }

        private static AFAttribute GetAttribute(string name)
        {
            // Lookups load with creation on, so even a read can add and check in the PIANO
            // element. The element is refreshed before each lookup so attributes added by other
            // clients are seen.
            if (LoadDatabase())
            {
                if (_PIANOElement != null)
                {
                    _PIANOElement.Refresh();
                    AFAttribute propertyAttribute = _PIANOElement.Attributes[name];
                    if (propertyAttribute != null)
                        return propertyAttribute;
                }
            }
            return null;
        }

        private static AFAttribute GetAttribute(OSIsoft.AF.AFPlugIn.PlugInType pluginType, Guid plugin, string name, out AFElement pluginElement)
        {
            AFElement pluginInstanceElement = null;

            // An empty GUID is rejected before any lookup, so ContainsString and GetString throw
            // for it rather than returning false or retrying.
            if (plugin == Guid.Empty)
                throw new ANException("You must specify a PlugIn GUID");

            if (LoadDatabase() && _PIANOElement != null)
            {
                AFElement pluginTypeElement = _PIANOElement.Elements[pluginType.ToString()];
                if (pluginTypeElement != null)
                {
                    pluginInstanceElement = pluginTypeElement.Elements[plugin.ToString()];
                    if (pluginInstanceElement != null)
                    {
                        AFAttribute propertyAttribute = pluginInstanceElement.Attributes[name];
                        if (propertyAttribute != null)
                        {
                            // pluginElement is set only when the attribute is found. On every
                            // other path it is null.
                            pluginElement = pluginInstanceElement;
                            return propertyAttribute;
                        }
                    }
                }
            }
            pluginElement = null;
            return null;
        }

        private static string GetStringFromAttribute(AFAttribute propertyAttribute, string name)
        {
            // A missing AFValue counts as a missing property, a null inner value is returned as
            // null, and a value holding an exception is rethrown rather than shown as text.
            AFValue value = propertyAttribute.GetValue();
            if (value != null)
            {
                if (value.Value == null)
                    return null;
                else if (value.Value is Exception)
                    throw (Exception)value.Value;
                else
                    return value.ToString();
            }
            else
                throw new ANException(String.Format("The property {0} does not exist", name));
        }
        private static string GetStringFromConfigFile(Object o, string name)
        {
            String answer = null;
            System.Collections.Specialized.NameValueCollection nvc = o as System.Collections.Specialized.NameValueCollection;
            if (nvc != null)
            {
                System.Collections.Specialized.NameObjectCollectionBase.KeysCollection keys = nvc.Keys;
                for (int i = 0; i < keys.Count; ++i)
                {
                    if (keys[i] == name)
                    {
                        answer = nvc[i];
                        break;
                    }
                }
            }
            return answer;
        }
    }
}
