namespace OSIsoft.AF.Notification.DeliveryChannel
{
    using NLog;
    using NLog.Fluent;
    using System;
    using System.IO;
    using System.Reflection;
    using System.Security;

    /// <summary>
    /// Responsible for determining which shim to return when
    /// <see cref="Email"/> is instantiated. 
    /// </summary>
    public static class EmailCompatibilityShimSelector
    {
        /// <summary>
        /// Full strong names, so Assembly.Load resolves only this exact version and public key
        /// token.
        /// </summary>
        internal const string LegacyCommonAssemblyName = "OSIsoft.PIAnalytics.Common, Version=1.0.777.0, Culture=neutral, PublicKeyToken=6238be57836698e6";
        internal const string LegacySDKAssemblyName = "OSIsoft.PIAnalytics.SDK, Version=1.0.777.0, Culture=neutral, PublicKeyToken=6238be57836698e6";

        // Logger
        static readonly Logger _Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// If we are a 32 bit process and the legacy 32 bit SDK can be loaded the legacy shim returned.
        /// Otherwise the regular shim is returned.
        /// </summary>
        /// <returns>The appropriate compatibility shim based on the SDK installed.</returns>
        public static ICompatibilityShim GetShim()
        {
            try
            {
                // A 64-bit process always gets the current shim without probing for the legacy
                // SDK.
                if (!Environment.Is64BitProcess && CanLoadLegacySDK())
                    return GetLegacyShim();
            }
            catch (Exception ex)
            {
                // Any failure while probing falls back to the current shim below and is logged
                // only at debug level.
                _Logger.Debug().Exception(ex).Message("Exception getting email compatibility shim").Write();
            }

            // Default to the current version shim
            return GetCurrentShim();
        }

        /// <summary>
        /// Attempts to load the legacy SDK assemblies, OSIsoft.PIAnalytics.Common and OSIsoft.PIAnalytics.SDK.
        /// </summary>
        /// <returns>True if both assemblies are found and loaded. Otherwise false.</returns>
        public static bool CanLoadLegacySDK()
        {
            // Probing starts in the folder holding the Email assembly, so the legacy SDK is looked
            // for beside it.
            AppDomainSetup ads = new AppDomainSetup
            {
                ApplicationBase = Path.GetDirectoryName(typeof(Email).Assembly.Location)
            };

            // A separate domain lets the probed assemblies be unloaded with it instead of staying
            // loaded in the calling domain.
            AppDomain testDomain = AppDomain.CreateDomain("LegacyANSDKLoadingDomain", null, ads);
            testDomain.DoCallBack(new CrossAppDomainDelegate(() =>
            {
                bool loaded = false;
                try
                {
                    Assembly.Load(LegacySDKAssemblyName);
                    Assembly.Load(LegacyCommonAssemblyName);
                    loaded = true;
                }
                catch (Exception)
                {
                    loaded = false;
                }

                // The lambda runs inside testDomain, so the result comes back through domain data
                // rather than a captured variable.
                AppDomain.CurrentDomain.SetData("loaded", loaded);
            }));

            // A missing or non-bool value gives null, which counts as not loaded.
            var loadedValue = testDomain.GetData("loaded") as bool?;
            AppDomain.Unload(testDomain);

            return loadedValue == true;
        }

        /// <summary>
        /// Constructs the shim that supports the legacy SDK
        /// </summary>
        /// <returns>the legacy shim supporting 2014</returns>
        private static ICompatibilityShim GetLegacyShim()
        {
            return new LegacyCompatibilityShim();
        }

        /// <summary>
        /// Get the directly implemented shim with the current version.
        /// </summary>
        /// <returns>Default shim targeting the version 2015+</returns>
        private static ICompatibilityShim GetCurrentShim()
        {
            return new CurrentVersionCompatibilityShim();
        }
    }
}
