/*
 * Wraps an AF PISystem so the UI can read its name, ID, parsed server version and its
 * analysis-rule, time-rule and delivery-channel plug-in catalogs. The version and each catalog are
 * built on first read through LazyInitializer and then reused, so later reads return the same
 * object even if the server's plug-ins change. Catalogs are keyed by plug-in ID and hold ANPlugIn
 * wrappers.
 */
namespace OSIsoft.AN.UI
{
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using OSIsoft.AF;

    internal class ANPISystem : IANPISystem
    {
        private readonly PISystem _system;
        private Dictionary<Guid, ANPlugIn> _analysisRules;
        private Dictionary<Guid, ANPlugIn> _timeRules;
        private Dictionary<Guid, ANPlugIn> _deliveryChannels;
        private ANVersion _version;

        public ANPISystem(PISystem system)
        {
            if (system == null)
            {
                throw new ArgumentNullException(nameof(system));
            }

            _system = system;
        }

        public string Name => _system.Name;

        public Guid ID => _system.ID;

        /// <summary>
        /// Parsing happens on the first read only; concurrent first reads may each run the factory,
        /// but all callers end up with the one stored instance.
        /// </summary>
        public ANVersion ServerVersion => LazyInitializer.EnsureInitialized(ref _version, () => ANVersion.Parse(_system.ServerVersion));

        public IReadOnlyDictionary<Guid, ANPlugIn> AnalysisRulePlugIns => LazyInitializer.EnsureInitialized(ref _analysisRules, () => CreatePlugInWrappers(_system.AnalysisRulePlugIns));

        public IReadOnlyDictionary<Guid, ANPlugIn> TimeRulePlugIns => LazyInitializer.EnsureInitialized(ref _timeRules, () => CreatePlugInWrappers(_system.TimeRulePlugIns));

        public IReadOnlyDictionary<Guid, ANPlugIn> DeliveryChannelPlugIns => LazyInitializer.EnsureInitialized(ref _deliveryChannels, () => CreatePlugInWrappers(_system.DeliveryChannelPlugIns));

        private static Dictionary<Guid, ANPlugIn> CreatePlugInWrappers(AFPlugIns plugins)
        {
            var retval = new Dictionary<Guid, ANPlugIn>();

            foreach (var plugin in plugins)
            {
                // Dictionary.Add throws on a repeated ID, so two plug-ins sharing an ID make the
                // whole catalog fail to build.
                retval.Add(plugin.ID, ANPlugIn.FromPlugIn(plugin));
            }

            return retval;
        }
    }
}
