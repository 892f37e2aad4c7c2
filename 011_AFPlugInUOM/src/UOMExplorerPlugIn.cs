/*
 * Explorer plug-in that, after base initialization with the parent form, creates the
 * unit-of-measure navigator unless that navigator type is hidden.
 */
#region Using
using OSIsoft.AF.UI.AFExplorer;
using System.Windows.Forms;
#endregion

namespace AFPlugInUOM
{
    public class UOMExplorerPlugIn : AFExplorerPlugIn 
    {
        public UOMExplorerPlugIn() : base() {}

        public override void Initialize(Form parentForm)
        {
            base.Initialize(parentForm);
            if(!IsTypeHidden(typeof(UOMNavigatorPlugIn)))
                new UOMNavigatorPlugIn(this);
        }
    }
}
