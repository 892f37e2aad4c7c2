/*
 * MEF-exported AF Explorer plug-in that adds the analysis management navigator plug-in during
 * Initialize, unless that plug-in type is hidden.
 */
using OSIsoft.AF.UI.AFExplorer;
using System.ComponentModel.Composition;
using System.Windows.Forms;

namespace OSIsoft.AN.Client
{
    [Export(typeof(AFExplorerPlugIn))]
    public sealed class ManagementExplorerPlugIn : AFExplorerPlugIn
    {
        [ImportingConstructor]
        public ManagementExplorerPlugIn()
        {
        }

        public override void Initialize(Form owner)
        {
            base.Initialize(owner);

            //Analysis Service Plugin
            if (!IsTypeHidden(typeof(AnalysisServiceManagementNavigatorPlugIn)))
            {
                // The instance is not stored here; it receives this plug-in as its parent.
                new AnalysisServiceManagementNavigatorPlugIn(this);
            }
        }
    }
}
