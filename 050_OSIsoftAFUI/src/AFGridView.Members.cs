using System.Windows.Forms;

namespace OSIsoft.AF.UI
{
    public partial class AFGridView
    {
        /// <summary>The registry key of the view's settings, built once from the shown kind of collection and the registry id.</summary>
        private string mBaseRegistryString;

        /// <summary>
        /// Lets the editing controls of the page take the Escape key (to cancel their edit) or leave
        /// it to the host form (to close it).
        /// </summary>
        private static void SetIgnoreCancel(Control page, bool ignoreCancel)
        {
            if (page == null)
                return;
            foreach (Control control in page.Controls)
            {
                IGridControl gridControl = control as IGridControl;
                if (gridControl != null)
                    gridControl.IgnoreCancelKey = ignoreCancel;
                else
                    SetIgnoreCancel(control, ignoreCancel);
            }
        }
    }
}
