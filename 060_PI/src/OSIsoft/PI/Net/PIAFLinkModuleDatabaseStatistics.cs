/*
 * Splits a table of query results by key into base and AF Link statistics. Each part is parsed by
 * its own class and stays null when its key is missing or its nested table is null.
 */
namespace OSIsoft.PI.Net
{
    // Holds AF Link module database-related data.
    public class PIAFLinkModuleDatabaseStatistics
    {
        private PIAFLinkModuleDatabaseStatistics()
        {
        }

        // The PI AF Link module database statistics associated with AF Link.
        public PIAFLinkModuleDatabaseAFLink AFLink { get; internal set; }

        // The PI AF Link module database statistics associated with AF Base.
        public PIAFLinkModuleDatabaseBase Base { get; internal set; }

        internal static PIAFLinkModuleDatabaseStatistics Parse(IVariantTableTable variantTable)
        {
            var outputTable = new PIAFLinkModuleDatabaseStatistics();
            foreach (var entry in variantTable)
            {
                switch (entry.Key)
                {
                    case "BaseQueryResults":
                        // The BaseQueryResults key feeds PIAFLinkModuleDatabaseBase, and
                        // AFLinkQueryResults below feeds PIAFLinkModuleDatabaseAFLink.
                        outputTable.Base = PIAFLinkModuleDatabaseBase.Parse(entry.Value);
                        break;

                    case "AFLinkQueryResults":
                        outputTable.AFLink = PIAFLinkModuleDatabaseAFLink.Parse(entry.Value);
                        break;

                    default:
                        Diagnostics.ExecutionTrace.TraceWarning("PIAFLinkModuleDatabaseStatistics Parse",
                            "Unknown PIAFLinkModuleDatabaseStatistics attribute found: " + entry.Key);
                        break;
                }
            }
            return outputTable;
        }

        public override string ToString()
        {
            // Each part is shown through its own ToString, and a null part becomes empty text.
            return $"AFLink: {AFLink}; Base: {Base}";
        }
    }
}
