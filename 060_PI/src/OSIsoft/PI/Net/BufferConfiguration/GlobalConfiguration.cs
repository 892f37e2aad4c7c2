/*
 * Unpacks the global buffering settings from one native table: two flags and three nested tables.
 * The nested tables hold the global parameters and the default logical and physical server
 * parameters. Each is parsed into its collection before the wrappers are disposed.
 */
namespace OSIsoft.PI.Net.BufferConfiguration
{
    public class GlobalConfiguration
    {
        internal GlobalConfiguration(VariantTable table)
        {
            var tablePointer = table.Pointer;
            int isApiBufferingEnabled;
            int isRpcBufferingEnabled;
            System.IntPtr parameters;
            System.IntPtr defaultLogical;
            System.IntPtr defaultPhysical;
            UnsafeNativeMethods.BufferConfiguration.GetGlobalConfig(tablePointer, out isApiBufferingEnabled, out isRpcBufferingEnabled, out parameters, out defaultLogical, out defaultPhysical);
            // Only exactly 1 counts as enabled; 0, -1 or any other value gives false.
            IsApiBufferingEnabled = isApiBufferingEnabled == 1;
            IsRpcBufferingEnabled = isRpcBufferingEnabled == 1;
            using (var cfg = new VariantTable(parameters))
            using (var logical = new VariantTable(defaultLogical))
            using (var physical = new VariantTable(defaultPhysical))
            {
                // If the parameters table is empty, the collection constructor returns early, so
                // Parameters is empty and its UnknownEntries is null.
                Parameters = new GlobalConfigurationParameterCollection(cfg);
                DefaultLogicalServerConfiguration = new LogicalServerConfigurationParameterCollection(logical);
                DefaultPhysicalServerConfiguration = new PhysicalServerConfigurationParameterCollection(physical);
            }
        }

        public bool IsApiBufferingEnabled { get; }

        public bool IsRpcBufferingEnabled { get; }

        public LogicalServerConfigurationParameterCollection DefaultLogicalServerConfiguration { get; }

        public PhysicalServerConfigurationParameterCollection DefaultPhysicalServerConfiguration { get; }

        public GlobalConfigurationParameterCollection Parameters { get; }
    }
}
