/*
 * Makes a WPF text block visible to UI automation clients by giving it a peer that reports itself
 * as both content and control.
 */
namespace OSIsoft.AN.UI
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Automation;
    using System.Windows.Automation.Peers;
    using System.Windows.Automation.Provider;

    class ANTextBlock : TextBlock
    {
        /// <summary>
        /// WPF calls this to get the peer, so returning the subclassed peer is what makes the
        /// overrides below take effect.
        /// </summary>
        protected override AutomationPeer OnCreateAutomationPeer()
        {
            return new ANTextBlockAutomationPeer(this);
        }
    }

    class ANTextBlockAutomationPeer : TextBlockAutomationPeer
    {
        public ANTextBlockAutomationPeer(TextBlock owner) : base(owner) { }

        protected override bool IsContentElementCore()
        {
            return true;
        }

        protected override bool IsControlElementCore()
        {
            return true;
        }
    }
}
