using System.Windows.Automation.Peers;
using System.Windows.Controls;

namespace OSIsoft.AN.UI
{
    /// <summary>
    /// Reports the text block as both content and control so that screen readers include it in
    /// their navigation.
    /// </summary>
    internal class ANTextBlockAutomationPeer : TextBlockAutomationPeer
    {
        public ANTextBlockAutomationPeer(TextBlock owner)
            : base(owner)
        { }

        /// <summary>
        /// Gets a value indicating whether the object is content.
        /// </summary>
        /// <returns>
        /// Always return true
        /// </returns>
        protected override bool IsContentElementCore()
        {
            // This view also keeps the element when the automation tree is filtered to content.
            return true;
        }

        /// <summary>
        /// Gets a value indicating whether the control is a UI element.
        /// </summary>
        /// <returns>
        /// Always return true
        /// </returns>
        protected override bool IsControlElementCore()
        {
            // This view also keeps the element when the automation tree is filtered to controls.
            return true;
        }
    }
}
