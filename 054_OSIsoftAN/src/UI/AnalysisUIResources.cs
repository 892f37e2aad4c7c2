/*
 * Supplies the analyses wording of the texts and icon that the shared pages take through
 * IAnalysisUIResources. Only the create, empty-list, configuration-database, newer-service and
 * count texts differ from AnalysisTemplateUIResources.
 */
using System.Globalization;
using System.Windows.Media;
using OSIsoft.AF.UI;
using OSIsoft.AF.UI.WPF;

namespace OSIsoft.AN.UI
{
    /// <summary>
    /// The texts and the New icon of the analyses pages (validation messages and the empty-list overlay).
    /// </summary>
    internal class AnalysisUIResources : IAnalysisUIResources
    {
        public string InvalidAFServerVersion => LocalizedResources.InvalidAFServerVersionForAnalyses;

        public string AnalysisServiceIsNotInstalled => LocalizedResources.N_AnalysisServiceIsNotInstalled;

        public string CreateNewAnalysisOrTemplate => LocalizedResources.N_CreateANewAnalysis;

        public string NoAnalysesOrTemplatesConfigured => LocalizedResources.N_NoAnalysesConfigured;

        public string ConfigurationDatabaseIsUsedText => LocalizedResources.P_ConfigurationDatabaseIsUsed_Analysis;

        public string NewerThan26ServiceRequiredText => LocalizedResources.P_NewerThan26ServiceRequiredAnalysis;

        /// <summary>
        /// This is the same New image of the small button list that the template pages use.
        /// </summary>
        public ImageSource NewIconSource => AFImageSourceList.GetImageSource(AFImageList.ImageListSmallButton, (int)AFImageList.SmallButtonIndex.New);

        public string GetCountText(int count)
        {
            // A count of 0 still goes through the pattern, so the wording for zero comes from the
            // resource, not from code.
            return string.Format(CultureInfo.CurrentCulture, LocalizedResources.N_AnalysesCount, count);
        }
    }
}
