using OSIsoft.AF;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Analysis.AnalysisRule;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.Time;
using OSIsoft.AN;
using OSIsoft.AN.Constants;
using OSIsoft.AN.Library;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Versioning;

namespace OSIsoft.AN.Constants
{
    /// <summary>
    /// The license ID is a fixed identifier matched against the server license; changing it would
    /// stop this plug-in from finding that license.
    /// </summary>
    internal static class PIServerLicenseIDs
    {
        /// <summary>
        /// Use this value to query the server license and determine if your plug-in can be registered and
        /// if your analysis can be evaluated on the Analysis Service.
        /// </summary>
        /// <example>
        /// License license = dataServer.GetLicense(PIServerLicenseIDs.AnalysisServiceLicenseID);
        /// </example>
        public const string AnalysisServiceLicenseID = "07ce7e80-00f8-4f7a-b081-735773d8e9c6";
    }
}
