/*
 * Loads the PI SDK assemblies by their strong names on first use and hands out their exported
 * types by simple name, so callers can create PI SDK objects without a compile-time reference.
 * Both type maps share one lock and are filled lazily; a failed load leaves the map null so the
 * next call retries. Registry probes report whether the SDK is registered and whether default-user
 * authentication is configured. Two helpers cache reflection handles for reading value attribute
 * flags and for adding items to a values collection.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

using OSIsoft.AF.Asset.DataReference.Properties;

namespace OSIsoft.AF.PI
{
    internal static class PISDKTypes
    {
        private const string _piSDKTypeName = "OSIsoft.PISDK, Version=1.4.0.0, Culture=neutral, PublicKeyToken=c3309f0734ba2805";
        private const string _piSDKCommonTypeName = "OSIsoft.PISDKCommon, Version=1.4.0.0, Culture=neutral, PublicKeyToken=c3309f0734ba2805";
        private static object _lockObject = new object();
        /// <summary>
        /// Maps the simple names of exported types to the types themselves; stays null until the
        /// first successful load.
        /// </summary>
        private static Dictionary<string, Type> _piSDKTypes = null;
        private static Dictionary<string, Type> _piSDKCommonTypes = null;
        private static PropertyInfo _piValueAttributeFlagsPropertyInfo = null;
        private static MethodInfo _piValuesAddMethodInfo = null;

        internal static Type GetPISDKType(string typeName)
        {
            lock (_lockObject) //// synchronized
            {
                if (_piSDKTypes == null)
                {
                    try
                    {
                        System.Reflection.Assembly assembly = Assembly.Load(_piSDKTypeName);
                        _piSDKTypes = new Dictionary<string, Type>();
                        foreach (Type exportedType in assembly.GetExportedTypes())
                        {
                            // Add throws on a repeated simple name, which the catch below turns
                            // into NotSupportedException while leaving the map unloaded.
                            _piSDKTypes.Add(exportedType.Name, exportedType);
                        }
                    }
                    catch (Exception e)
                    {
                        _piSDKTypes = null;
                        throw new NotSupportedException(
                            string.Format(Resources.Culture, Resources.ERR_PISDK_NOT_INSTALLED, _piSDKTypeName), e);
                    }
                }

                Type type;
                // An unknown name returns null rather than throwing.
                if (_piSDKTypes.TryGetValue(typeName, out type))
                {
                    return type;
                }
            }

            return null;
        }

        private static Type GetPISDKCommonType(string typeName)
        {
            lock (_lockObject) //// synchronized
            {
                if (_piSDKCommonTypes == null)
                {
                    try
                    {
                        System.Reflection.Assembly assembly = Assembly.Load(_piSDKCommonTypeName);
                        _piSDKCommonTypes = new Dictionary<string, Type>();
                        foreach (Type exportedType in assembly.GetExportedTypes())
                        {
                            _piSDKCommonTypes.Add(exportedType.Name, exportedType);
                        }
                    }
                    catch (Exception e)
                    {
                        _piSDKCommonTypes = null;
                        throw new NotSupportedException(
                            string.Format(Resources.Culture, Resources.ERR_PISDK_NOT_INSTALLED, _piSDKCommonTypeName), e);
                    }
                }

                Type type;
                if (_piSDKCommonTypes.TryGetValue(typeName, out type))
                {
                    return type;
                }
            }

            return null;
        }

        public static bool DefaultUserEnabled
        {
            get
            {
                try
                {
                    // GetValue returns the default when the value is missing but null when the key
                    // is missing; dereferencing that null lands in the catch, which gives false.
                    string value = Microsoft.Win32.Registry.GetValue(
                        @"HKEY_LOCAL_MACHINE\SOFTWARE\PISystem\PI-SDK\1.0", @"AUTHENTICATIONOPTIONS", @"SSPI;Trust").ToString();
                    // Case-insensitive substring match, so for example "SSPI;DefaultUser"
                    // qualifies, but only when the SDK's class registration also exists.
                    return value.IndexOf("DefaultUser", StringComparison.OrdinalIgnoreCase) >= 0 && PISDKInstalled;
                }
                catch
                {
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
                    // The SDK counts as installed when its COM class key exists under
                    // HKEY_CLASSES_ROOT; access errors count as not installed.
                    using (Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(@"PISDK.PISDK"))
                    {
                        return key != null;
                    }
                }
                catch
                {
                }

                return false;
            }
        }

        public static object CreatePISDKInstance(string typeName)
        {
            // A name missing from the assembly yields null here, which Activator.CreateInstance
            // rejects with ArgumentNullException.
            return Activator.CreateInstance(GetPISDKType(typeName));
        }

        public static object CreatePISDKCommonInstance(string typeName)
        {
            return Activator.CreateInstance(GetPISDKCommonType(typeName));
        }

        public static int GetIPIValueAttributeFlags(Object instance)
        {
            if (_piValueAttributeFlagsPropertyInfo == null)
            {
                // The Flags property is looked up once and reused for every later read.
                _piValueAttributeFlagsPropertyInfo = GetPISDKType("IPIValueAttribute").GetProperty("Flags");
            }

            return (int)_piValueAttributeFlagsPropertyInfo.GetValue(instance);
        }

        public static void PIValuesAddItem(Object instance, Object timestamp, Object value)
        {
            if (_piValuesAddMethodInfo == null)
            {
                _piValuesAddMethodInfo = GetPISDKType("PIValuesClass").GetMethod("Add");
            }

            // The third Add argument is always passed as null.
            _piValuesAddMethodInfo.Invoke(instance, new Object[] { timestamp, value, null });
        }
    }
}
