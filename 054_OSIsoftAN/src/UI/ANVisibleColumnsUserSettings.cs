/*
 * Holds a user's column visibility map for the analyses grid behind a replaceable provider. The
 * identity passed at construction picks the backing file. The default file provider is built only
 * on the first read of SettingsProvider, unless one was assigned before, and Settings always reads
 * through that property.
 */
using OSIsoft.AF;
using OSIsoft.PINotifications.UI;

namespace OSIsoft.AN.UI
{
    /// <summary>
    /// Column visibility choices of the analyses grid, kept per user in one file for analyses and
    /// one for analysis templates (ANAnalysesViewModel.VisibleColumnsDictionary).
    /// </summary>
    internal class ANVisibleColumnsUserSettings
    {
        public const string AnalysisViewVisibleColumnsDataFile = "AnalysisViewVisibleColumns.xml";
        public const string AnalysisTemplateViewVisibleColumnsDataFile = "AnalysisTemplateViewVisibleColumns.xml";
        private readonly AFIdentity _identity;
        private IANUserSettingsProvider<ObservableDictionary<string, bool>> _settingsProvider;

        public ANVisibleColumnsUserSettings(AFIdentity identity)
        {
            _identity = identity;
        }

        public IANUserSettingsProvider<ObservableDictionary<string, bool>> SettingsProvider
        {
            get
            {
                if (_settingsProvider == null)
                {
                    // Only AFIdentity.AnalysisTemplate selects the template file; every other
                    // identity uses the analyses file. The provider is given an empty dictionary.
                    _settingsProvider = new ANVisibleColumnUserSettingsFromFileProvider(
                        _identity == AFIdentity.AnalysisTemplate ? AnalysisTemplateViewVisibleColumnsDataFile : AnalysisViewVisibleColumnsDataFile,
                        new ObservableDictionary<string, bool>());
                }
                return _settingsProvider;
            }
            // Assigning null makes the next read build the default file provider again.
            set { _settingsProvider = value; }
        }

        public ObservableDictionary<string, bool> Settings
        {
            get { return SettingsProvider.GetUserSettings(); }
        }
    }
}
