using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms.Design;

namespace OSIsoft.AF.UI.Designers
{
    /// <summary>
    /// Provides a visual designer with support for editing child controls.
    /// Used with AFExpanderControl.  Internal use only.
    /// </summary>
    public class AFExpanderControlDesigner : ParentControlDesigner
    {
        /// <summary>
        /// Allows a designer to initialize itself for the component specified.
        /// </summary>
        public override void Initialize(IComponent component)
        {
            // Runs before the check because this.Control reads the component the base stores.
            base.Initialize(component);
            if (this.Control is AFExpanderControl)
            {
                // Lets controls be placed on the inner panel at design time.
                this.EnableDesignMode(((AFExpanderControl)this.Control).Panel, "Panel");
            }
        }
    }
}
