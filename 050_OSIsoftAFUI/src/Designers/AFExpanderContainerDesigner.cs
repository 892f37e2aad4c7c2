using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms.Design;

namespace OSIsoft.AF.UI.Designers
{
    /// <summary>
    /// Provides a visual designer with support for editing child controls.
    /// Used with AFExpanderContainer.  Internal use only.
    /// </summary>
    public class AFExpanderContainerDesigner : ParentControlDesigner
    {
        /// <summary>
        /// Allows a designer to initialize itself for the component specified.
        /// </summary>
        public override void Initialize(IComponent component)
        {
            // Must come first; this.Control is only set once the base has stored the component.
            base.Initialize(component);
            if (this.Control is AFExpanderContainer)
            {
                // Makes both inner expanders editable in the designer, named after the properties
                // that return them.
                this.EnableDesignMode(((AFExpanderContainer)this.Control).ExpanderControl1, "ExpanderControl1");
                this.EnableDesignMode(((AFExpanderContainer)this.Control).ExpanderControl2, "ExpanderControl2");
            }
        }
    }
}
