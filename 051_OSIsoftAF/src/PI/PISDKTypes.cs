/*
 * Loads the PI SDK assemblies by full identity at run time and looks up their exported types by
 * simple name, so callers can create and call PI SDK objects through reflection without a
 * compile-time reference. GetPISDKType and GetPISDKCommonType each fill their own name-to-type
 * cache on first use, under one shared lock. The Create methods pass the looked-up type to
 * Activator, and the two helpers at the end cache a PropertyInfo and a MethodInfo on their first
 * call. Two registry-reading properties report whether the SDK is registered and whether
 * default-user authentication is configured.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace OSIsoft.AF.PI
{
    /// <summary>
    /// Houses PISDK types. The PISDK is not compilation-linked and is loaded only if there's a request for a PISDK type.
    /// </summary>
    internal static class PISDKTypes
    {
        /// <summary>
        /// Full assembly identities handed to Assembly.Load, so resolution is against this exact
        /// name, version and public key token.
        /// </summary>
        private const string _piSDKTypeName = "OSIsoft.PISDK, Version=1.4.0.0, Culture=neutral, PublicKeyToken=c3309f0734ba2805";
        private const string _piSDKCommonTypeName = "OSIsoft.PISDKCommon, Version=1.4.0.0, Culture=neutral, PublicKeyToken=c3309f0734ba2805";
        /// <summary>
        /// Guards both caches; sharing one lock means loads of the two assemblies never run at the
        /// same time.
        /// </summary>
        private static object _lockObject = new object();
        /// <summary>
        /// Each cache stays null until its first successful load, so a failed load is retried on
        /// the next call.
        /// </summary>
        private static Dictionary<string, Type> _piSDKTypes = null;
        private static Dictionary<string, Type> _piSDKCommonTypes = null;

        /// <summary>
        /// Returns the exported type whose simple name (namespace ignored) equals typeName, or null
        /// when none matches; a failed assembly load surfaces as NotSupportedException.
        /// </summary>
        internal static Type GetPISDKType(string typeName)
        {
            Type pisdkType = null;
            lock (_lockObject)
            {
                if (_piSDKTypes == null)
                {
                    try
                    {
                        var assembly = Assembly.Load(_piSDKTypeName);
                        // The dictionary is built inside the lock, so no other caller can see it
                        // half filled; two exported types sharing a simple name make Add throw
                        // into the catch below.
                        _piSDKTypes = new Dictionary<string, Type>();
                        foreach (var type in assembly.GetExportedTypes())
                            _piSDKTypes.Add(type.Name, type);
                    }
                    catch (Exception ex)
                    {
                        // Discards any partly built dictionary so the next call starts the load
                        // again instead of trusting an incomplete map.
                        _piSDKTypes = null;
                        throw new NotSupportedException(
                            string.Format(Properties.Resources.Culture, Properties.Resources.ERR_PISDK_NOT_INSTALLED, _piSDKTypeName),
                            ex);
                    }
                }

                if (_piSDKTypes.TryGetValue(typeName, out pisdkType))
                    return pisdkType;
            }
            return null;
        }

        /// <summary>
        /// Same steps as GetPISDKType, but over the common assembly with its own cache.
        /// </summary>
        private static Type GetPISDKCommonType(string typeName)
        {
            Type pisdkCommonType = null;
            lock (_lockObject)
            {
                if (_piSDKCommonTypes == null)
                {
                    try
                    {
                        var assembly = Assembly.Load(_piSDKCommonTypeName);
                        _piSDKCommonTypes = new Dictionary<string, Type>();
                        foreach (var type in assembly.GetExportedTypes())
                            _piSDKCommonTypes.Add(type.Name, type);
                    }
                    catch (Exception ex)
                    {
                        _piSDKCommonTypes = null;
                        throw new NotSupportedException(
                            string.Format(Properties.Resources.Culture, Properties.Resources.ERR_PISDK_NOT_INSTALLED, _piSDKCommonTypeName),
                            ex);
                    }
                }

                if (_piSDKCommonTypes.TryGetValue(typeName, out pisdkCommonType))
                    return pisdkCommonType;
            }
            return null;
        }

        /// <summary>
        /// DefaultUser is enabled when the AuthenticationOptions Registry Key contains the string "DefaultUser" and PI SDK is installed.
        /// </summary>
        public static bool DefaultUserEnabled
        {
            get
            {
                try
                {
                    var piSDKKey = @"HKEY_LOCAL_MACHINE\SOFTWARE\PISystem\PI-SDK\1.0";
                    var stringValue = "AUTHENTICATIONOPTIONS";
                    // When the value is absent, Registry.GetValue returns the default
                    // "SSPI;Trust", which has no "DefaultUser" and gives false; when the key
                    // itself is absent it returns null, and ToString throws into the catch, also
                    // giving false.
                    var stringData = Registry.GetValue(piSDKKey, stringValue, "SSPI;Trust").ToString();

                    // Case-insensitive substring test, so "SSPI;defaultuser" counts; the
                    // SDK-installed check runs only when the substring is found.
                    return (stringData.IndexOf("DefaultUser", StringComparison.OrdinalIgnoreCase) >= 0) && PISDKInstalled;
                }
                catch
                {
                    // Can't read the registry key.
                }

                return false;
            }
        }

        public static bool PISDKInstalled
        {
            get
            {
                try
                {
                    // Only the presence of the PISDK.PISDK key under HKEY_CLASSES_ROOT is tested;
                    // no assembly is loaded here.
                    using (var rootKey = Registry.ClassesRoot.OpenSubKey("PISDK.PISDK"))
                    {
                        if (rootKey != null)
                            return true;
                    }
                }
                catch
                {
                    //Can't read the registry key
                }

                return false;
            }
        }

        /// <summary>
        /// Creates the type through its parameterless constructor; a failed SDK load reaches the
        /// caller as NotSupportedException from GetPISDKType.
        /// </summary>
        public static object CreatePISDKInstance(string typeName)
        {
            Type activationType = GetPISDKType(typeName);
            return Activator.CreateInstance(activationType);
        }

        public static object CreatePISDKCommonInstance(string typeName)
        {
            Type activationType = GetPISDKCommonType(typeName);
            return Activator.CreateInstance(activationType);
        }

        /// <summary>
        /// Reads the Flags property declared on the IPIValueAttribute interface type from the given
        /// object; PIValueWrapper.GetQuality decodes its bits.
        /// </summary>
        public static int GetIPIValueAttributeFlags(object instance)
        {
            // Cache property info
            if (_piValueAttributeFlagsPropertyInfo == null)
            {
                _piValueAttributeFlagsPropertyInfo = GetPISDKType("IPIValueAttribute").GetProperty("Flags");
            }
            return (int)_piValueAttributeFlagsPropertyInfo.GetValue(instance);
        }

        private static PropertyInfo _piValueAttributeFlagsPropertyInfo = null;

        /// <summary>
        /// Calls PIValuesClass.Add on the instance with the timestamp, the value and null as the
        /// third argument; the MethodInfo is looked up once and reused.
        /// </summary>
        public static void PIValuesAddItem(object instance, object timestamp, object value)
        {
            // Cache method info
            if (_piValuesAddMethodInfo == null)
            {
                _piValuesAddMethodInfo = GetPISDKType("PIValuesClass").GetMethod("Add");
            }
            _piValuesAddMethodInfo.Invoke(instance, new object[] { timestamp, value, null});
        }

        private static MethodInfo _piValuesAddMethodInfo = null;
    }
}
