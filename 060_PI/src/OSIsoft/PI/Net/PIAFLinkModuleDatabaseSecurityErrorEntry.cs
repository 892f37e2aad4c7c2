/*
 * Describes one security mismatch for a single item: a mismatch code plus its text description,
 * both fixed when internal code constructs the entry.
 */
namespace OSIsoft.PI.Net
{
    public class PIAFLinkModuleDatabaseSecurityErrorEntry
    {
        /// <summary>
        /// No member has an explicit number, so NoMisMatch is 0 and is the default value.
        /// </summary>
        public enum ModuleDatabaseMisMatch
        {
            NoMisMatch,
            MissingIdMapping,
            MissingPrincipalMapping,
            MissingMappedPrincipal,
            MismatchedSecurityRights,
            AccessDenied
        }

        internal PIAFLinkModuleDatabaseSecurityErrorEntry(string item, ModuleDatabaseMisMatch reportCode, string reportCodeDescription)
        {
            Item = item;
            ReportCode = reportCode;
            ReportCodeDescription = reportCodeDescription;
        }
        public string Item { get; private set; }
        public ModuleDatabaseMisMatch ReportCode { get; private set; }
        public string ReportCodeDescription { get; private set; }
    }
}
