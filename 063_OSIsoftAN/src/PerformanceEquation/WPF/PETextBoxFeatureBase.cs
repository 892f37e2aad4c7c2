using System.Windows;
using System.Windows.Input;

namespace OSIsoft.AN.PerformanceEquation.WPF
{
    /// <summary>
    /// Base class for features that rely on text changes detection.
    /// 
    /// A PETextBoxFeature must keep track of its own internal state, so that it knows when to show or hide a popup.
    /// </summary>
    internal class PETextBoxFeatureBase
    {
        private IPEEditor _peEditor;
        private bool _isOpen;

        protected IPEEditor Editor { get { return _peEditor; } }

        protected bool IsOpen
        {
            get
            {
                return _isOpen;
            }
            // OnPopupOpening runs before the editor refresh, so popup content can be prepared in
            // time; closing only refreshes. Initialize must run first, or the editor is null.
            set
            {
                if (value != _isOpen)
                {
                    _isOpen = value;
                    if (value)
                    {
                        this.OnPopupOpening();
                    }
                    _peEditor.UpdatePopups();
                }
            }
        }

        /// <summary>
        /// Create the element that would be hosted in the popup.
        /// </summary>
        protected virtual UIElement ElementHostedInPopup { get { return null; } }

        /// <summary>
        /// Returns null if the popup is not open. If it is open, then return the element associated with the popup. This method
        /// is called by the UI when it wants to know what it should actually render when a popup is shown.
        /// </summary>
        public UIElement GetUIElementToHostInPopup()
        {
            if (!this.IsOpen)
            {
                return null;
            }
            return this.ElementHostedInPopup;
        }

        /// <summary>
        /// The editor has to be set before OnInitialize so overrides can use it.
        /// </summary>
        public void Initialize(IPEEditor peEditor)
        {
            _peEditor = peEditor;
            OnInitialize();
        }

        /// <summary>
        /// Called from a background thread when a parse result has completed.
        /// </summary>
        public virtual void OnParseCompletedBackground(EquationParseResult parseResult)
        { }

        /// <summary>
        /// Return true to process the event. Return false to allow other document token event delegates time for execution
        /// </summary>
        public virtual bool OnDocumentTokenized(TokenizedDocument tokenizedDocument, int maxTimeInMilliseconds, ref int nextTokenIndex)
        { return true; }

        public virtual void OnPreviewKeyDown(KeyEventArgs e)
        { }
        public virtual void OnTextChanging()
        { }
        public virtual void OnSelectionChanging()
        { }
        public virtual void OnTextHasChanged()
        { }
        public virtual void OnSelectionHasChanged()
        { }
        public virtual void OnCaretContextHasChanged()
        { }
        public virtual void OnTargetChanged(OSIsoft.AN.UI.IANTargetViewModel targetViewModel)
        { }
        public virtual void OnFunctionAvailabilityContextChanged(PEFunctionAvailabilityContext functionAvailabilityContext)
        { }

        protected virtual void OnPopupOpening()
        { }

        protected virtual void OnInitialize()
        { }
    }
}
