/*
 * Reads and writes notification service settings as attribute values on AF elements that are
 * addressed by backslash paths within a PISystem. Most writers find the element with
 * AFObject.FindObject, build a missing element chain with InitializeElement, store the value
 * through SetAttributeValue, which can add attributes along a '|' path, and then check in the
 * changes. Readers return null, or an empty dictionary, when the element or attribute is absent.
 * Service, URL and data-directory settings default to ConfigurationFullPath, while trusted sites
 * and GetNamedValues default to GlobalFullPath, its parent. InitializeElement, SetAttributeValue
 * and RemoveAttribute catch their exceptions and report them through the static LogException and
 * LogMessage events.
 */
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Notification;
using OSIsoft.AF.Time;
using System;
using System.Collections.Generic;

namespace OSIsoft.PINotifications.Internal
{
  /// <summary>
  /// Provide helper utilities for managing Notification Service configuration database.
  /// </summary>
  internal static class ConfigurationDatabaseHelper
  {
    private const string _DbRelativePath = @"OSIsoft\PIANO";
    private const string _DbRelativeServicePath = @"OSIsoft\PIANO\Notifications\Service";
    private const string _DbRelativeEmailPath = @"OSIsoft\PIANO\DeliveryChannel\194caabd-7307-4e86-b25e-4ddbdc370d2c";
    private const string _ConfigurationPath = @"\Configuration\OSIsoft\PIANO\Notifications\Service";
    private const string _EmailDeliveryChannelPath = @"\Configuration\OSIsoft\PIANO\DeliveryChannel\194caabd-7307-4e86-b25e-4ddbdc370d2c";
    private const string _ConfigurationKey = "Configuration";
    private const string _CoresightConfigurationKey = "Coresight";
    private const string _DataDirectoryConfigurationKey = "DataDirectory";
    /// <summary>
    /// The part after '|' names an attribute, so FindObject on this path yields an AFAttribute
    /// rather than an element.
    /// </summary>
    private const string _CoresightDefinedPath = @"\Configuration\OSIsoft\PI Coresight|Coresight URL";
    private const string _PageRenderKey = "PageRender";
    private const string _TrustedSitesKey = "TrustedSites";
    /// <summary>
    /// Gives "PageRender|TrustedSites", which SetAttributeValue stores as a TrustedSites child
    /// attribute under a PageRender attribute.
    /// </summary>
    private const string _PageRenderTrustedSitesKey = _PageRenderKey + "|" + _TrustedSitesKey;

    /// <summary>
    /// Determine the full path of the configuration element.
    /// Example: "\Configuration\OSIsoft\PIANO\Notifications\Service"
    /// </summary>
    public static string ConfigurationFullPath => _ConfigurationPath;
    public static string EmailDeliveryChannelFullPath => _EmailDeliveryChannelPath;
    public static string ConfigurationKey => _ConfigurationKey;
    public static string PageRenderTrustedSitesKey => _PageRenderTrustedSitesKey;

    public static string CoresightDefinedPath { get { return _CoresightDefinedPath; } }
    public static string CoresightConfigurationtKey { get { return _CoresightConfigurationKey; } }
    public static string DataDirectoryConfigurationtKey { get { return _DataDirectoryConfigurationKey; } }

    /// <summary>
    /// Persist the service configuration string to the configuration database.
    /// </summary>
    /// <param name="system">PISystem</param>
    /// <param name="settings">Service configurations</param>
    /// <param name="path">AttributePath</param>
    public static void SetServiceConfiguration(PISystem system, string settings, string path = null)
    {
      if (system == null)
      {
        throw new ArgumentNullException("system");
      }
      if (settings == null)
      {
        throw new ArgumentNullException("settings");
      }

      if (path == null) { path = ConfigurationFullPath; }

      AFElement element = AFObject.FindObject(path, system) as AFElement;
      if (element == null)
      {
        element = InitializeElement(system, path);
      }
      // createIfMissing adds the Configuration attribute on the first save; Database.CheckIn then
      // commits the database's pending changes, including any elements InitializeElement just
      // added.
      SetAttributeValue(element, ConfigurationKey, new AFValue(settings), true);
      element.Database.CheckIn();
    }

    /// <summary>
    /// Get service configurations
    /// </summary>
    /// <param name="system">PISystem</param>
    /// <param name="path">AttributePath</param>
    /// <returns></returns>
    public static string GetServiceConfiguration(PISystem system, string path = null)
    {
      if (system == null)
      {
        throw new ArgumentNullException("system");
      }

      if (path == null) { path = ConfigurationFullPath; }
      AFElement element = AFObject.FindObject(path, system) as AFElement;
      // A missing element reads as null, the same result as a missing attribute or value.
      if (element == null)
      {
        return null;
      }

      return GetAttributeStringOrDefault(element, ConfigurationKey);
    }

    public static void RemoveServiceConfiguration(PISystem system, string path = null)
    {
      if (path == null) { path = ConfigurationFullPath; }
      AFElement element = (AFElement)AFObject.FindObject(path, system);
      if (element != null)
      {
        // This deletes the whole element with all of its attributes, not only the Configuration
        // value; CheckIn makes the deletion persist.
        element.Delete();
        element.CheckIn();
      }
    }

    public static void SetPageRenderTrustedSitesConfiguration(PISystem system, string spaceSeparatedTrustedSitesList, string path = null)
    {
      if (system == null)
      {
        throw new ArgumentNullException("system");
      }

      if (path == null) { path = GlobalFullPath; }

      AFElement element = AFObject.FindObject(path, system) as AFElement;
      if (element == null)
      {
        element = InitializeElement(system, path);
      }

      // The list is written only when reading PageRenderTrustedSitesKey back returns null, so a
      // value found there is kept rather than overwritten.
      if (GetAttributeStringOrDefault(element, PageRenderTrustedSitesKey) == null)
      {
        SetAttributeValue(element, PageRenderTrustedSitesKey, new AFValue(spaceSeparatedTrustedSitesList), true, typeof(string));
      }

      element.CheckIn();
    }

    /// <summary>
    /// saves coresight URL
    /// </summary>
    /// <param name="system"></param>
    /// <param name="coresightURL"></param>
    /// <param name="path"></param>
    public static void SetCoresightConfiguration(PISystem system, string coresightURL, string path = null)
    {
      if (system == null)
      {
        throw new ArgumentNullException("system");
      }
      if (coresightURL == null)
      {
        throw new ArgumentNullException("coresightURL");
      }
      if (path == null) { path = ConfigurationFullPath; }

      AFElement element = AFObject.FindObject(path, system) as AFElement;
      if (element == null)
      {
        element = InitializeElement(system, path);
      }
      // The URL is stored on the same element as the service configuration, beside the
      // Configuration attribute.
      SetAttributeValue(element, CoresightConfigurationtKey, new AFValue(coresightURL), true);
      element.Database.CheckIn();
    }
    
    /// <summary>
    /// Get Coresight URL from the configuration
    /// </summary>
    /// <param name="system">PISystem</param>
    /// <param name="path">Path name</param>
    /// <returns></returns>
    public static string GetCoresightConfiguration(PISystem system, string path = null)
    {
      if (system == null)
      {
        throw new ArgumentNullException("system");
      }

      if (path == null) { path = ConfigurationFullPath; }
      AFElement element = AFObject.FindObject(path, system) as AFElement;
      if (element == null)
      {
        return null;
      }
      return GetAttributeStringOrDefault(element, CoresightConfigurationtKey);
    }
    /// <summary>
    /// Gets Coresight URL from Coresight db config
    /// </summary>
    /// <remarks>
    /// ex. \Configuration\OSIsoft\PI Coresight|Coresight URL
    /// </remarks>
    /// <param name="system"></param>
    /// <param name="path"></param>
    /// <returns></returns>
    public static string GetCoresightConfigurationFromCoresightInstallation(PISystem system, string path = null)
    {
      if (system == null)
      {
        throw new ArgumentNullException("system");
      }
      if (path == null) { path = CoresightDefinedPath; }
      // The default path ends in an attribute name, which is why the result is cast to
      // AFAttribute; any other kind of object found gives null.
      AFAttribute attribute = AFObject.FindObject(path, system) as AFAttribute;
      if (attribute != null) 
      {
        try
        {
          // An empty value returns null, and an exception while reading is logged and also ends in
          // null.
          if (!string.IsNullOrEmpty(attribute.GetValue().ToString()))
          {
            return attribute.GetValue().ToString();
          }
        }
        catch (Exception ex)
        {
          InvokeLogException(ex, "Error getting Coresight Server URL");
        }
      }
    
      return null;
    }

    public static Dictionary<string, object> GetNamedValues(PISystem system, string prefix, IEnumerable<string> names, string path = null)
    {
      path = path ?? GlobalFullPath;
      var result = new Dictionary<string, object>(StringComparer.InvariantCultureIgnoreCase);
      var element = AFObject.FindObject(path, system) as AFElement;
      if (element == null)
      {
        // With no element the caller gets an empty dictionary, never null.
        return result;
      }
      foreach (var name in names)
      {
        string attributePath;
        // Names are resolved relative to the element, under prefix when one is given: prefix
        // "PageRender" and name "TrustedSites" read "PageRender|TrustedSites", but the result is
        // stored under "TrustedSites".
        if (string.IsNullOrEmpty(prefix))
        {
          attributePath = name;
        }
        else
        {
          attributePath = prefix + "|" + name;
        }
        AFAttribute attribute = AFAttribute.FindAttribute(attributePath, element);
        // Names with no attribute are left out of the result rather than mapped to null.
        if (attribute != null)
        {
          object value = attribute.GetValue().Value;
          result[name] = value;
        }
      }
      return result;
    }

    internal static bool SetDataDirectoryPath(PISystem system, string dataDirectoryPath, string configurationElementPath = null)
    {
      // Unlike the other setters, this never creates the element; if it is absent nothing is
      // written and false is returned.
      var element = (AFElement)AFObject.FindObject(configurationElementPath ?? ConfigurationFullPath, system);
      if (element != null)
      {
        SetAttributeValue(element, DataDirectoryConfigurationtKey, new AFValue(dataDirectoryPath), true);
        element.Database.CheckIn();
        return true;
      }
      return false;
    }
    internal static string GetDataDirectoryPath(PISystem system, string configurationElementPath = null)
    {
      var element = (AFElement)AFObject.FindObject(configurationElementPath ?? ConfigurationFullPath, system);
      string dataDirectoryPath = null;

      if (element != null)
      {
        dataDirectoryPath = ConfigurationDatabaseHelper.GetAttributeStringOrDefault(element, DataDirectoryConfigurationtKey);
        if (dataDirectoryPath == null)
        {
          // Both failure paths log a message and return null instead of throwing.
          InvokeLogMessage("Unable to read data directory path. Attribute or its value is null.");
        }
      }
      else
      {
        InvokeLogMessage("Unable to read data directory path. Service configuration element not found.");
      }

      return dataDirectoryPath;
    }

    internal static AFElement InitializeElement(PISystem system, string fullPath)
    {
      AFElement element = null;
      try
      {
        // Example: "\Configuration\OSIsoft\PIANO" splits into "", "Configuration", "OSIsoft" and
        // "PIANO". Section 1 picks the database and the later sections are found or added as
        // nested elements, so the path must start with a backslash.
        string[] pathSections = fullPath.Split('\\');
        AFDatabase db = system.Databases[pathSections[1]];
        if (db != null)
        {
          AFElements elements = db.Elements;
          // If the database is not found, or the path names only a database, no element is visited
          // and null is returned.
          for (int i = 2; i < pathSections.Length; ++i)
          {
            element = (elements[pathSections[i]] == null) ? elements.Add(pathSections[i]) : elements[pathSections[i]];
            elements = element.Elements;
          }
        }
        return element;
      }
      catch (Exception ex)
      {
        // The exception is logged rather than rethrown, and the method returns the element it last
        // reached, or null if none.
        InvokeLogException(ex, $"Unable to initialize element for path {fullPath}.");
      }
      return element;
    }

    internal static void SetAttributeValue(AFElement element, string attributePath, AFValue value, bool createIfMissing, Type type = null)
    {
      try
      {

        // Example: "PageRender|TrustedSites" finds or adds PageRender on the element and then
        // walks to its TrustedSites child; each section after the first is a child of the one
        // before it.
        var attributesSections = attributePath.Split('|');
        string key = attributesSections[0];
        AFAttribute attribute = element.Attributes[key];
        if (attribute == null && createIfMissing)
        {
          attribute = element.Attributes.Add(key);
        }
        if (attributesSections.Length > 1 && attribute != null)
        {
          var parentAttribute = attribute;
          for (int i = 1; i < attributesSections.Length; ++i)
          {
            string subattributeKey = attributesSections[i];
            attribute = parentAttribute.Attributes[subattributeKey];
            if (attribute == null && createIfMissing)
            {
              attribute = parentAttribute.Attributes.Add(subattributeKey);
            }
            else if (attribute == null)
            {
              // The walk stops with attribute null, so nothing is written. A missing first-level
              // attribute with createIfMissing false also skips the write, but without this
              // message.
              InvokeLogMessage($"Unable to set value for {attributePath} because createIfMissing is false");
              break;
            }
            if (attribute != null)
            {
              parentAttribute = attribute;
            }
          }
        }
        if (attribute != null)
        {
          if (type != null)
          {
            attribute.Type = type;
          }
          attribute.SetValue(value);
        }
      }
      catch (Exception ex)
      {
        // Any exception, including one from a null element, is logged and swallowed, so the caller
        // is not told whether the write happened.
        InvokeLogException(ex, $"Unable to set value for {attributePath}.");
      }
    }

    internal static void RemoveAttribute(AFElement element, string attributeName)
    {
      try
      {
        // Checking first makes removing an absent attribute a no-op.
        if (element.Attributes[attributeName] != null)
        {
          element.Attributes.Remove(attributeName);
        }
      }
      catch (Exception ex)
      {
        InvokeLogException(ex, $"Unable to remove attribute {attributeName}.");
      }
    }

    internal static string GetAttributeStringOrDefault(AFElement element, string name)
    {
      // Returns null if the attribute or its value is missing. String values come back as they are
      // and any other value goes through ToString, so a stored 5 reads as "5".
      var attrib = element.Attributes[name];
      if (attrib == null)
      {
        return null;
      }
      var value = attrib.GetValue();
      if (value == null)
      {
        return null;
      }
      string stringValue = value.Value as string;
      if (stringValue != null)
      {
        return stringValue;
      }

      var obj = value.Value;
      return obj == null ? null : obj.ToString();
    }

    internal static bool TryGetInt32(string parameter, out int value)
    {
      // Example: "42" gives 42 and true, while null, "4.2" or "3000000000" give 0 and false,
      // because Convert.ToInt32 throws on a bad format or overflow and the exception is caught.
      if (parameter == null)
      {
        value = default(int);
        return false;
      }

      try
      {
        value = Convert.ToInt32(parameter);
        return true;
      }
      catch
      {
        value = 0;
        return false;
      }
    }

    internal static bool TryGetBool(string parameter, out bool value)
    {
      if (parameter == null)
      {
        // On failure the value is true, not false. Null, or text such as "1" or "yes", gives true
        // with a false return; "False" in any casing parses normally.
        value = true;
        return false;
      }

      try
      {
        value = Convert.ToBoolean(parameter);
        return true;
      }
      catch
      {
        value = true;
        return false;
      }
    }

    /// <summary>
    /// These are static events, so handlers stay attached until removed; both are raised with a
    /// null sender.
    /// </summary>
    public static event EventHandler<ConfigurationExceptionEventArgs> LogException;
    public static event EventHandler<ConfigurationMessageEventArgs> LogMessage;

    private static void InvokeLogException(Exception ex, string message)
    {
      // With no subscriber the exception is dropped without a trace.
      LogException?.Invoke(null, new ConfigurationExceptionEventArgs(ex, message));
    }

    private static void InvokeLogMessage(string message)
    {
      LogMessage?.Invoke(null, new ConfigurationMessageEventArgs(message));
    }
    /// <summary>
    /// The parent element of ConfigurationFullPath, used as the default by the trusted-sites setter
    /// and GetNamedValues.
    /// </summary>
    public static string GlobalFullPath { get; } = @"\Configuration\OSIsoft\PIANO";
  }
}
