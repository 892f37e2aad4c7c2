/*
 * UI strings and an icon for analysis screens, such as version, installation and empty-list
 * messages, plus GetCountText, which maps an int count to display text.
 */
using System.Windows.Media;

namespace OSIsoft.AN.UI
{
    internal interface IAnalysisUIResources
    {
        string InvalidAFServerVersion { get; }

        string AnalysisServiceIsNotInstalled { get; }

        string CreateNewAnalysisOrTemplate { get; }

        string NoAnalysesOrTemplatesConfigured { get; }

        string ConfigurationDatabaseIsUsedText { get; }

        string NewerThan26ServiceRequiredText { get; }

        ImageSource NewIconSource { get; }

        string GetCountText(int count);
    }
}
