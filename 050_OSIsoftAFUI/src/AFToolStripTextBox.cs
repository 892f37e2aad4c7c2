using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using OSIsoft.AF.Asset;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// ToolStripControlHost for AFSimpleSearchInputCtrl.
    /// </summary>
    public class AFToolStripTextBox : ToolStripControlHost
    {
        #region Construction

        /// <summary>
        /// Initializes a new instance of the AFToolStripTextBox with the Control at ToolStripControlHost.DefaultControl
        /// </summary>
        public AFToolStripTextBox()
            : base(CreateControlInstance())
        {
        }

        /// <summary>
        /// Gets the default size of the control.
        /// </summary>
        protected override Size DefaultSize
        {
            get
            {
                // Control can still be null while the base constructor queries DefaultSize, before
                // the hosted control is attached.
                if (AFSimpleSearchInputCtrl == null)
                {
                    // The member is reached through the type name, so it is a static read and does
                    // not dereference the null instance.
                    return AFSimpleSearchInputCtrl.mDefaultMinimumSize;
                }
                // Passing false asks for the grow-only size, matching the default of
                // AdjustToTextCueAlways.
                return AFSimpleSearchInputCtrl.GetTextCuePreferredSize(false);
            }
        }

        /// <summary>
        /// Creates an instance of the underlying control and configures it.
        /// </summary>
        /// <returns></returns>
        private static Control CreateControlInstance()
        {
            AFSimpleSearchInputCtrl control = new AFSimpleSearchInputCtrl();

            // The minimum size is fixed from the text cue, so the host never shrinks below the
            // width needed to show the hint.
            control.MinimumSize = control.GetTextCuePreferredSize(false);

            control.UseTextCueAsTooltip = true;
            control.AFUITextSearchOption = AFUITextSearchOption.StartsWith;
            // Hosted in a tool strip, the control ignores its own timer tick, so typing does not
            // start a search by itself.
            control.IgnoreTimerTick = true;

            return control;
        }

        /// <summary>
        /// Hooks the specified control events.
        /// </summary>
        /// <param name="control">The underlying control.</param>
        protected override void OnSubscribeControlEvents(Control control)
        {
            base.OnSubscribeControlEvents(control);
            // This runs after the base subscription; auto sizing is turned off so the width comes
            // from MinimumSize and DefaultSize, not from the content.
            AutoSize = false;
        }

        #endregion Construction

        #region AFSimpleSearchInputCtrl Properties

        /// <summary>
        /// Gets the underlying AFSimpleSearchInputCtrl of the AFToolStripTextBox.
        /// </summary>
        public AFSimpleSearchInputCtrl AFSimpleSearchInputCtrl
        {
            // The as-cast gives null instead of throwing when Control is not an
            // AFSimpleSearchInputCtrl.
            get { return Control as AFSimpleSearchInputCtrl; }
        }

        #endregion  AFSimpleSearchInputCtrl Properties

        #region Forwarded Events and Properties

        private bool mAdjustToTextCueAlways = kDefaultmAdjustToTextCueAlways;
        private const bool kDefaultmAdjustToTextCueAlways = false;

        /// <summary>
        /// Gets or sets the flag indicating the size of the textbox
        /// will adjust to the text cue size always or grow only.
        /// </summary>
        [Bindable(false)]
        [Browsable(false)]
        [Description("Gets or sets the flag indicating the size of the textbox will adjust to the text cue size always or grow only.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DefaultValue(kDefaultmAdjustToTextCueAlways)]
        public bool AdjustToTextCueAlways
        {
            get
            {
                return mAdjustToTextCueAlways;
            }

            set
            {
                mAdjustToTextCueAlways = value;
                // Changing the flag recomputes MinimumSize at once, so the new grow-only or
                // always-adjust rule takes effect without waiting for a text change.
                AFSimpleSearchInputCtrl.MinimumSize = AFSimpleSearchInputCtrl.GetTextCuePreferredSize(AdjustToTextCueAlways);
            }
        }

        /// <summary>
        /// Gets or sets the text used as the text cue for the control.
        /// </summary>
        [Bindable(true), Browsable(true)]
        [Category("AF")]
        [Description("Gets or sets the text used as the text cue for the control.")]
        [Localizable(true)]
        [DefaultValue(null)]
        public string TextCue
        {
            get { return AFSimpleSearchInputCtrl.SearchLabel; }
            // The label is set before MinimumSize is recomputed, because the preferred size is
            // measured from the current cue text.
            set { AFSimpleSearchInputCtrl.SearchLabel = value; AFSimpleSearchInputCtrl.MinimumSize = AFSimpleSearchInputCtrl.GetTextCuePreferredSize(AdjustToTextCueAlways); }
        }

        /// <summary>
        /// Causes the textbox to focus itself and purposely display the search tips.
        /// <para/>
        /// After this function gets called, the Search tips will stay active while the control has focus until the user types.
        /// For this to display at the very first time, this API must be called after the Form.Show() or Form.DialogShow()
        /// function gets called.
        /// </summary>
        public void FocusAndShowTooltip()
        {
            AFSimpleSearchInputCtrl.FocusAndShowTooltip();
        }

        /// <summary>
        /// Gets a value indicating whether the control, or one of its child controls, currently has the input focus.
        /// </summary>
        /// <returns>
        /// true if the control or one of its child controls currently has the input focus; otherwise, false.
        /// </returns>
        public new bool ContainsFocus
        {
            get
            {
                return AFSimpleSearchInputCtrl.ContainsFocus;
            }
        }
        #endregion Forwarded Events and Properties
    }
}
