/*
 * Sets up an explorer plug-in that, after base initialization, creates a navigator plug-in for
 * itself unless that navigator type is hidden.
 */
using System.Windows.Forms;

namespace OSIsoft.AN.Client
{
    public sealed class AnalysisManagementExplorerPlugIn : OSIsoft.AF.UI.AFExplorer.AFExplorerPlugIn
    {
        public AnalysisManagementExplorerPlugIn()
        {
        }


        public override void Initialize(Form owner)
        {
            base.Initialize(owner);

            if(!IsTypeHidden(typeof(AnalysisServiceManagementNavigatorPlugIn)))
            {
                // The new navigator is given this plug-in and is not stored here.
                new AnalysisServiceManagementNavigatorPlugIn(this);
            }
        }
    }
}
