using System;
using System.Collections.Generic;
using System.Threading;
using OSIsoft.AF;
using OSIsoft.AF.Asset;

namespace OSIsoft.PINotifications.UI
{
    /// <summary>
    /// Represents a wrapper around the AFPISystem object.
    /// </summary>
    public class ANPISystem : IANPISystem
    {
        private readonly PISystem _system;
        private Dictionary<Guid, ANPlugIn> _analysisRules;
        private Dictionary<Guid, ANPlugIn> _timeRules;
        private Dictionary<Guid, ANPlugIn> _deliveryChannels;
        private AFVersionHelper _version;

        /// <summary>
        /// Initializes a new instance of the <see cref="ANPISystem"/> class.
        /// </summary>
        /// <param name="system">The AFPISystem being wrapped.</param>
        public ANPISystem(PISystem system)
        {
            if (system == null)
            {
                throw new ArgumentNullException("system");
            }

            _system = system;
        }

        public string Name
        {
            get { return _system.Name; }
        }

        public Guid ID
        {
            get { return _system.ID; }
        }

        public AFVersionHelper ServerVersion
        {
            get
            {
                return LazyInitializer.EnsureInitialized(ref _version, () => AFVersionHelper.Parse(_system.ServerVersion));
            }
        }

        /// <summary>
        /// The feature flag is given as a raw value cast to PISystemFeatures so that the check
        /// still compiles against an AF SDK without the named member. Any failure counts as no
        /// support.
        /// </summary>
        public bool SupportsNotificationWithEventFrames
        {
            get
            {
                try
                {
                    // Use the PISystemFeatures flags directly to avoid needing the latest AF SDK just for this.
                    if (_system.Supports((PISystemFeatures)(1 << 28)))
                    {
                        return true;
                    }
                }
                catch
                {
                    // Hide any exception.  AFSDKException can be thrown if the AF server is not at least 2017 R2.
                    // That means the server does not suppor the feature, so return false.
                    // ArgumentOutOfRangeException can be thrown if an old AF SDK is used with AF server 2017 R2.
                    // That just means the SDK is too old, so return false.  We're expecting one or the other
                    // of these to be thrown, so don't bother logging.
                }
                return false;
            }
        }

        public IReadOnlyDictionary<Guid, ANPlugIn> AnalysisRulePlugIns
        {
            get
            {
                // Each plug-in dictionary is built once on first read and then cached, so plug-ins
                // installed later are not seen by this instance.
                return LazyInitializer.EnsureInitialized(ref _analysisRules, () => CreatePlugInWrappers(_system.AnalysisRulePlugIns));
            }
        }

        public IReadOnlyDictionary<Guid, ANPlugIn> TimeRulePlugIns
        {
            get
            {
                return LazyInitializer.EnsureInitialized(ref _timeRules, () => CreatePlugInWrappers(_system.TimeRulePlugIns));
            }
        }

        public IReadOnlyDictionary<Guid, ANPlugIn> DeliveryChannelPlugIns
        {
            get
            {
                return LazyInitializer.EnsureInitialized(ref _deliveryChannels, () => CreatePlugInWrappers(_system.DeliveryChannelPlugIns));
            }
        }

        private static Dictionary<Guid, ANPlugIn> CreatePlugInWrappers(AFPlugIns plugins) {
            Dictionary<Guid, ANPlugIn> plugInWrappers = new Dictionary<Guid, ANPlugIn>();
            foreach (AFPlugIn plugin in plugins) {
                // Add throws on a duplicate plug-in ID, so the collection from AF must have unique
                // IDs.
                plugInWrappers.Add(plugin.ID, ANPlugIn.FromPlugIn(plugin));
            }

            return plugInWrappers;
        }
    }
}
