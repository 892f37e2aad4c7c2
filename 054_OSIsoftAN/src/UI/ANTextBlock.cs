using System.Windows.Automation.Peers;
using System.Windows.Controls;

namespace OSIsoft.AN.UI
{
    /// <summary>
    /// Custom TextBlock for making it focusable and readable up to Narrator
    /// </summary>
    internal class ANTextBlock : TextBlock
    {
        /// <summary>
        /// Supplies the custom peer so that Narrator treats the text block as control and content
        /// rather than skipping it.
        /// </summary>
        protected override AutomationPeer OnCreateAutomationPeer()
        {
            return new ANTextBlockAutomationPeer(this);
        }
    }
}
