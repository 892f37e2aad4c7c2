/*
 * A WPF control whose automation peer exposes the bound link parameter's value to UI Automation
 * through the Value pattern. The peer reads the DataContext as a LinkParameterViewModel: a literal
 * value yields its text, a content value yields its display name, and anything else yields an
 * empty string. That same text also serves as the automation name. Setting the value through
 * automation changes only literal values, and the control marks drag-over events on its text box
 * as handled.
 */
using OSIsoft.PINotifications.Formatting;

namespace OSIsoft.AN.UI.WPF
{
    /// <summary>
    /// Content control for link parameter value
    /// </summary>
    public partial class LinkParameterValueControl
    {
        public LinkParameterValueControl()
        {
            InitializeComponent();
        }

        protected override System.Windows.Automation.Peers.AutomationPeer OnCreateAutomationPeer()
        {
            return new LinkParameterValueControlAutomationPeer(this);
        }

        private class LinkParameterValueControlAutomationPeer : System.Windows.Automation.Peers.UIElementAutomationPeer, System.Windows.Automation.Provider.IValueProvider
        {
            LinkParameterValueControl _control;
            public LinkParameterValueControlAutomationPeer(LinkParameterValueControl owner)
                : base(owner)
            {
                _control = owner;
            }

            public bool IsReadOnly
            {
                get
                {
                    // A disabled control reports itself as read-only to automation clients.
                    return !_control.IsEnabled;
                }
            }

            public string Value
            {
                get
                {
                    return GetDisplayValue();
                }
            }

            public override object GetPattern(System.Windows.Automation.Peers.PatternInterface patternInterface)
            {
                // Returning the peer itself for the Value pattern lets clients read Value and call
                // SetValue, while other patterns fall through to the base peer.
                if (patternInterface == System.Windows.Automation.Peers.PatternInterface.Value)
                {
                    return this;
                }
                return base.GetPattern(patternInterface);
            }

            public void SetValue(string value)
            {
                this.SetDisplayValue(value);
            }

            /// <summary>
            /// Using the display value as the name means screen readers announce the parameter's
            /// current value.
            /// </summary>
            protected override string GetNameCore()
            {
                return GetDisplayValue();
            }

            private string GetDisplayValue()
            {
                var dataContext = _control.DataContext as LinkParameterViewModel;
                if (dataContext != null)
                {
                    if (dataContext.Value as LinkLiteralValueViewModel != null)
                        return (dataContext.Value as LinkLiteralValueViewModel).Value;
                    if (dataContext.Value as LinkContentValueViewModel != null)
                        return (dataContext.Value as LinkContentValueViewModel).DisplayName;
                }
                return string.Empty;
            }

            private void SetDisplayValue(string value)
            {
                var dataContext = _control.DataContext as LinkParameterViewModel;
                // Only literal values take the new text; a content value keeps its display name
                // unchanged.
                if (dataContext.Value as LinkLiteralValueViewModel != null)
                    (dataContext.Value as LinkLiteralValueViewModel).Value = value;
            }
        }

        /// <summary>
        /// Marking the event handled stops the routed DragOver from reaching handlers further up
        /// the element tree.
        /// </summary>
        private void TextBox_DragOver(object sender, System.Windows.DragEventArgs e)
        {
            // Prevent PI System Explorer from hijacking drag-n-drop from the AF tree
            e.Handled = true;
        }
    }
}
