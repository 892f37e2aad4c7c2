using System.Windows.Forms;
using OSIsoft.AN.UI;

namespace OSIsoft.AN.Client
{
    public abstract partial class AnalysesForTargetPropertyPageBase
    {
        /// <summary>
        /// Whether a new analysis (or, on the template page, analysis template) may be added to the
        /// page's database: the server must support analyses, then the user must be allowed to write
        /// the database and its analyses (templates).
        /// </summary>
        ANValidationResult IANAnalysisFactory.CanWriteDatabaseAndAnalysesCollection()
        {
            return Resources is AnalysisTemplateUIResources
                ? ValidationHelper.CanCreateAnalysisTemplates(DatabaseViewModel.AFObject, new ANObjectIdentifier(), ConfigurationValidator, SecurityValidator)
                : ValidationHelper.CanCreateAnalyses(DatabaseViewModel.AFObject, new ANObjectIdentifier(), ConfigurationValidator, SecurityValidator);
        }

        /// <summary>
        /// Shows the tab this page is on (before a new analysis is created from a menu elsewhere).
        /// </summary>
        private void SelectContainingTab()
        {
            for (Control control = Parent; control != null; control = control.Parent)
            {
                if (control is TabPage tab && tab.Parent is TabControl tabs)
                {
                    tabs.SelectedTab = tab;
                    return;
                }
            }
        }
    }
}
