using System;
using System.Collections.Generic;
using System.Reflection;
using OSIsoft.AF.UI.Properties;

namespace OSIsoft.AF.PI
{
    /// <summary>
    /// Helper class for loading PISDK types via the .NET Framework reflection modules
    /// because the assemblies are strong name signed and we don't want to redistribute
    /// these references.
    /// </summary>
    internal static class PISDKTypes
    {
        #region Methods

        /// <summary>
        /// Helper method that lazily gets the strongly named PISDK types assembly
        /// using .NET Framework reflection modules and its name.
        /// </summary>
        /// <param name="typeName"></param>
        internal static Type GetPISDKType(string typeName)
        {
            // One lock guards the lazy load, so concurrent first calls load the assembly and fill
            // the dictionary only once.
            lock (_lockObject)
            {
                Type piSDKType;

                //See if assembly and list of types is already loaded
                if (_piSDKTypes == null)
                {
                    try
                    {
                        // The assembly is found by its full strong name, so only that exact name
                        // and version can satisfy the load.
                        Assembly piSDKAssembly = Assembly.Load(_piSDKTypeName);
                        _piSDKTypes = new Dictionary<string, Type>();
                        // Loop thru all the exported types and store in dictionary
                        foreach (Type PISDKExportedType in piSDKAssembly.GetExportedTypes())
                        {
                            // Dictionary.Add throws if two exported types share a simple Name,
                            // such as the same name in different namespaces; that throw lands in
                            // the catch below and is reported as not installed.
                            _piSDKTypes.Add(
                                PISDKExportedType.Name,
                                PISDKExportedType);
                        }
                    }
                    catch (Exception ex)
                    {
                        // Resetting to null after a partial fill means the next call retries the
                        // whole load instead of using an incomplete dictionary.
                        _piSDKTypes = null;
                        throw new NotSupportedException(
                            string.Format(
                                Resources.Culture,
                                Resources.ERR_PISDK_NOT_INSTALLED,
                                _piSDKTypeName),
                            ex);
                    }
                }

                // Try to retrieve the type
                if (_piSDKTypes.TryGetValue(typeName, out piSDKType))
                    return piSDKType;
            }

            // A type name not exported by the assembly yields null rather than an exception.
            return null;
        }

        /// <summary>
        /// Same lazy, locked load as GetPISDKType, but over the separate PISDKCommon assembly with
        /// its own dictionary.
        /// </summary>
        private static Type GetPISDKCommonType(string typeName)
        {
            lock (_lockObject)
            {
                Type piSDKType;

                //See if assembly and list of types is already loaded
                if (_piSDKCommonTypes == null)
                {
                    try
                    {
                        Assembly piSDKCommonAssembly = Assembly.Load(_piSDKCommonTypeName);

                        _piSDKCommonTypes = new Dictionary<string, Type>();

                        // Loop thru all the exported types and store in dictionary
                        foreach (Type PISDKCommonExportedType in piSDKCommonAssembly.GetExportedTypes())
                        {
                            _piSDKCommonTypes.Add(
                                PISDKCommonExportedType.Name,
                                PISDKCommonExportedType);
                        }
                    }
                    catch (Exception ex)
                    {
                        // Resetting to null after a partial fill makes the next call retry the
                        // whole load.
                        _piSDKCommonTypes = null;
                        throw new NotSupportedException(
                            string.Format(
                                Resources.Culture,
                                Resources.ERR_PISDK_NOT_INSTALLED,
                                _piSDKCommonTypeName),
                            ex);
                    }
                }


                // Try to retrieve the type
                if (_piSDKCommonTypes.TryGetValue(typeName, out piSDKType))
                    return piSDKType;
            }

            // A type name not exported by the assembly yields null rather than an exception.
            return null;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Determines if the Default User authentication option is enabled for the PI-SDK.
        /// </summary>
        /// <returns>True, if the Default User option is enabled for the PI-SDK and PI-SDK is installed.</returns>
        public static bool DefaultUserEnabled
        {
            get
            {
                try
                {
                    // When the key or value is absent, the default "SSPI;Trust" is returned, which
                    // contains no DefaultUser entry; a missing key path yields null, and ToString
                    // then throws into the catch, giving false.
                    object authenticationOptions = Microsoft.Win32.Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\PISystem\PI-SDK\1.0", @"AUTHENTICATIONOPTIONS", "SSPI;Trust");
                    // The search ignores case and matches anywhere in the value, so a
                    // semicolon-separated list such as "SSPI;DefaultUser" counts as enabled.
                    return (authenticationOptions.ToString().IndexOf("DefaultUser", StringComparison.OrdinalIgnoreCase) >= 0)
                        && PISDKInstalled;
                }
                catch
                {
                    // Catch Exceptions inside of the getter
                }

                // Any registry access failure is reported as disabled rather than thrown to the
                // caller.
                return false;
            }

        }

        /// <summary>
        /// Determines if the PI-SDK is installed.
        /// </summary>
        /// <returns>True, if the PISDK is installed on the local machine.</returns>
        public static bool PISDKInstalled
        {
            get
            {
                try
                {
                    // The presence of the PISDK.PISDK class registration is the only test; the
                    // assembly itself is not loaded here.
                    using (Microsoft.Win32.RegistryKey registryKey = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(@"PISDK.PISDK"))
                    {
                        return (registryKey != null);
                    }
                }
                catch
                {
                    // Catch Exceptions inside of the getter
                }
                // Any registry access failure is reported as not installed.
                return false;
            }
        }

        /// <summary>
        /// Extracts the PISDK Type based upon the passed in typeName string
        /// and creates a new object of that type.
        /// </summary>
        /// <param name="typeName">PISDK type name</param>
        /// <returns>An instance of a PISDK type.</returns>
        public static object CreatePISDKInstance(string typeName)
        {
            // An unknown type name makes GetPISDKType return null, and Activator.CreateInstance
            // then throws ArgumentNullException.
            return Activator.CreateInstance(GetPISDKType(typeName));
        }

        /// <summary>
        /// Extracts the PISDKCommon Type based upon the passed in typeName string
        /// and creates a new object of that type.
        /// </summary>
        /// <param name="typeName">PISDKCommon type name</param>
        /// <returns>An instance of a PISDKCommon type.</returns>
        public static object CreatePISDKCommonInstance(string typeName)
        {
            // An unknown type name makes GetPISDKCommonType return null, and
            // Activator.CreateInstance then throws ArgumentNullException.
            return Activator.CreateInstance(GetPISDKCommonType(typeName));
        }

        /// <summary>
        /// Gets PISDK.IPIValueAttribute.Flags property using .NET Framework relection modules.
        /// </summary>
        /// <param name="instance">An instance of a PISDK value attribute.</param>
        /// <returns>An integer that contains PI Value attribute flags.</returns>
        public static Int32 GetIPIValueAttributeFlags(object instance)
        {
            // The PropertyInfo is looked up once and reused for later calls; this check runs
            // outside the lock.
            if (_piValueAttributeFlagsPropertyInfo == null)
                _piValueAttributeFlagsPropertyInfo = GetPISDKType("IPIValueAttribute").GetProperty("Flags");

            // The unboxing cast requires the Flags value to be a boxed Int32, otherwise it throws
            // InvalidCastException.
            return (Int32)_piValueAttributeFlagsPropertyInfo.GetValue(instance);
        }

        /// <summary>
        /// Invokes PISDK.PIValues.Add method using .NET Framework relection modules.
        /// </summary>
        /// <param name="instance">An instance of PISDK.PIValues.</param>
        /// <param name="timestamp"></param>
        /// <param name="value"></param>
        public static void PIValuesAddItem(object instance, object timestamp, object value)
        {
            // The MethodInfo is looked up once and reused for later calls; this check runs outside
            // the lock.
            if (_piValuesAddMethodInfo == null)
                _piValuesAddMethodInfo = GetPISDKType("PIValuesClass").GetMethod("Add");

            // The Add method takes three arguments; the third is always passed as null here.
            _piValuesAddMethodInfo.Invoke(instance, new object[] { timestamp, value, null });
        }

        #endregion

        #region Variables
        /// <summary>
        /// Shared by both type loaders, so loading one assembly blocks the other until it finishes.
        /// </summary>
        private static object _lockObject = new object();

        /// <summary>
        /// A full strong name with version and public key token, as needed for Assembly.Load to
        /// bind to the installed assembly.
        /// </summary>
        private static string _piSDKTypeName = @"OSIsoft.PISDK, Version=1.4.0.0, Culture=neutral, PublicKeyToken=c3309f0734ba2805";
        /// <summary>
        /// Null means not yet loaded or the last load failed; it is filled under _lockObject.
        /// </summary>
        private static Dictionary<string, Type> _piSDKTypes = null;

        private static String _piSDKCommonTypeName = @"OSIsoft.PISDKCommon, Version=1.4.0.0, Culture=neutral, PublicKeyToken=c3309f0734ba2805";
        /// <summary>
        /// Null means not yet loaded or the last load failed; it is filled under _lockObject.
        /// </summary>
        private static Dictionary<string, Type> _piSDKCommonTypes = null;

        // Commonly called methods and info registrations
        private static PropertyInfo _piValueAttributeFlagsPropertyInfo = null;
        /// <summary>
        /// Filled on first use by PIValuesAddItem.
        /// </summary>
        private static MethodInfo _piValuesAddMethodInfo = null;
        #endregion
    }
}
