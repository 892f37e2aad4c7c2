/*
 * Chooses which web service editor to use: the legacy editor when the legacy SDK and common
 * assemblies can be loaded in a 32-bit process, otherwise the current one. The load test runs in a
 * separate AppDomain that is unloaded afterwards, so the probed assemblies do not stay loaded in
 * the caller's domain.
 */
using System;
using System.Reflection;
using System.Security.Policy;
using NLog;
using NLog.Fluent;

namespace OSIsoft.AF.Notification.DeliveryChannel
{
    public interface ICompatibilityShim
    {
        Type GetEditorType();
    }

    public static class WebServiceCompatibilityShimSelector
    {
        private static readonly Logger  _Logger = LogManager.GetCurrentClassLogger();
        internal const string LegacyCommonAssemblyName = "OSIsoft.PIAnalytics.Common, Version=1.0.777.0, Culture=neutral, PublicKeyToken=6238be57836698e6";
        internal const string LegacySDKAssemblyName = "OSIsoft.PIAnalytics.SDK, Version=1.0.777.0, Culture=neutral, PublicKeyToken=6238be57836698e6";

        public static ICompatibilityShim GetShim()
        {
            try
            {
                // 64-bit processes skip the probe and get the current shim; any exception from the
                // probe is logged at debug level and also falls back to the current shim.
                if (!Environment.Is64BitProcess)
                {
                    if (CanLoadLegacySDK())
                        return GetLegacyShim();
                }
            }
            catch (Exception e)
            {
                _Logger.Debug().Exception(e).Message("Exception getting webservice compatibility shim");
            }

            return GetCurrentShim();
        }

        public static bool CanLoadLegacySDK()
        {
            AppDomainSetup
                ads = new AppDomainSetup
                {
                    ApplicationBase = System.IO.Path.GetDirectoryName(typeof(WebService).Assembly.Location)
                };
            AppDomain
                WorkerDomain = AppDomain.CreateDomain("LegacyANSDKLoadingDomain", null, ads);

            // Inside the callback AppDomain.CurrentDomain is the worker domain, so the result is
            // stored there and read back with GetData below.
            WorkerDomain.DoCallBack(() =>
            {
                bool loaded;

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

                AppDomain.CurrentDomain.SetData("loaded", loaded);
            });

            object loadResult = WorkerDomain.GetData("loaded");
            AppDomain.Unload(WorkerDomain);

            // A missing or non-bool value gives false.
            return (loadResult as bool?) ?? false;
        }

        private static ICompatibilityShim GetLegacyShim()
        {
            return new LegacyCompatibilityShim(); 
        }

        private static ICompatibilityShim GetCurrentShim()
        {
            return new CurrentVersionCompatibilityShim();
        }
    }
}
