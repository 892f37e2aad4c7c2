/*
 * Looks up the performance equation editors' texts by key in the resources embedded in this
 * assembly, fetching the string again on every property access.
 */
namespace OSIsoft.AF.Analysis
{
    /// <summary>
    /// Texts of the performance equation rule's editors.
    /// </summary>
    internal class UIResources
    {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                // Created on first use and reused for every later lookup.
                if (object.ReferenceEquals(resourceMan, null))
                {
                    resourceMan = new global::System.Resources.ResourceManager("OSIsoft.AF.Analysis.UIResources", typeof(UIResources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static global::System.Globalization.CultureInfo Culture
        {
            // Null by default; with a null culture, GetString uses the current UI culture.
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        /// <summary>
        /// GetString returns null when the key is found neither in the chosen culture's resources
        /// nor in the fallback resources.
        /// </summary>
        internal static string EP_IncorrectAnalysisRuleType => ResourceManager.GetString("EP_IncorrectAnalysisRuleType", resourceCulture);
        internal static string E_IncorrectPESyntax => ResourceManager.GetString("E_IncorrectPESyntax", resourceCulture);
        internal static string E_UnableToEvaluatePE => ResourceManager.GetString("E_UnableToEvaluatePE", resourceCulture);
        internal static string N_CheckPESyntax => ResourceManager.GetString("N_CheckPESyntax", resourceCulture);
        internal static string N_EvaluatePE => ResourceManager.GetString("N_EvaluatePE", resourceCulture);
        internal static string N_NoOutput => ResourceManager.GetString("N_NoOutput", resourceCulture);
        internal static string N_Time => ResourceManager.GetString("N_Time", resourceCulture);
        internal static string N_Value => ResourceManager.GetString("N_Value", resourceCulture);
    }
}
