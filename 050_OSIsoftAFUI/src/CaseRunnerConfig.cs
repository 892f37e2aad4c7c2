/*
 * Holds the case runner's options as plain get/set properties. These cover layout direction, log
 * clearing, showing text and RunAsNeeded check boxes, three Collect…RunAsNeeded flags,
 * RunRunAsNeeded, and four CaseRunnerAskChoice values that start at Ask. Every property is hidden
 * from the designer's property grid, from data binding and from designer serialization, so values
 * change only when code assigns them. Each field initializer matches the DefaultValue attribute on
 * its property; the attribute itself never sets the field.
 */
using System.ComponentModel;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// Class CaseRunnerConfig
    /// </summary>
    internal class CaseRunnerConfig
    {
        /// <summary>
        /// Construction
        /// </summary>
        public CaseRunnerConfig()
        {
            
        }

        // Instance Variables
        
        private bool mbClearLogOnCaseAction = false;
        /// <summary>
        /// Of all the bool fields, only mbClearLogOnCaseAction starts false; this one and every
        /// bool below start true.
        /// </summary>
        private bool mbShowRunAsNeededCheckBoxes = true;
        private bool mbShowText = true;

        /// <summary>
        /// Three independent flags, one each for elements, transfers and inputs, all starting true;
        /// nothing in this class ties them to each other or to mbRunRunAsNeeded.
        /// </summary>
        private bool mbCollectElementsRunAsNeeded = true;
        private bool mbCollectTransfersRunAsNeeded = true;
        private bool mbCollectInputsRunAsNeeded = true;

        private bool mbRunRunAsNeeded = true;

        /// <summary>
        /// Starts true, matching the DefaultValue(true) on HorizontalLayout.
        /// </summary>
        private bool mbHorizontalLayout = true;

        /// <summary>
        /// All four choices start at Ask and are independent of one another.
        /// </summary>
        private CaseRunnerAskChoice mResults = CaseRunnerAskChoice.Ask;
        private CaseRunnerAskChoice mAdjustments = CaseRunnerAskChoice.Ask;
        private CaseRunnerAskChoice mOutputs = CaseRunnerAskChoice.Ask;
        private CaseRunnerAskChoice mOutputAdjustments = CaseRunnerAskChoice.Ask;

        /// <summary>
        /// DefaultValue only tells designers what the default is; changing it without changing the
        /// matching field initializer makes the two disagree.
        /// </summary>
        [DefaultValue( true )]
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
        [Bindable( false ), Browsable( false )]
        public bool HorizontalLayout
        {
            get { return mbHorizontalLayout; }
            set { mbHorizontalLayout = value; }
        }

        /// <summary>
        /// The only property whose DefaultValue is false, matching the initializer of
        /// mbClearLogOnCaseAction.
        /// </summary>
        [DefaultValue( false )]
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
        [Bindable( false ), Browsable( false )]
        public bool ClearLogOnCaseAction
        {
            get { return mbClearLogOnCaseAction; }
            set { mbClearLogOnCaseAction = value; }
        }
       
        [DefaultValue( true )]
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
        [Bindable( false ), Browsable( false )]
        public bool ShowRunAsNeededCheckBoxes
        {
            get { return mbShowRunAsNeededCheckBoxes; }
            set { mbShowRunAsNeededCheckBoxes = value; }
        }

        [DefaultValue( true )]
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
        [Bindable( false ), Browsable( false )]
        public bool ShowText
        {
            get { return mbShowText; }
            set { mbShowText = value; }
        }

        [DefaultValue( true )]
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
        [Bindable( false ), Browsable( false )]
        public bool CollectElementsRunAsNeeded
        {
            get { return mbCollectElementsRunAsNeeded; }
            set { mbCollectElementsRunAsNeeded = value; }
        }

        [DefaultValue( true )]
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
        [Bindable( false ), Browsable( false )]
        public bool CollectTransfersRunAsNeeded
        {
            get { return mbCollectTransfersRunAsNeeded; }
            set { mbCollectTransfersRunAsNeeded = value; }
        }

        [DefaultValue( true )]
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
        [Bindable( false ), Browsable( false )]
        public bool CollectInputsRunAsNeeded
        {
            get { return mbCollectInputsRunAsNeeded; }
            set { mbCollectInputsRunAsNeeded = value; }
        }

        [DefaultValue( true )]
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
        [Bindable( false ), Browsable( false )]
        public bool RunRunAsNeeded
        {
            get { return mbRunRunAsNeeded; }
            set { mbRunRunAsNeeded = value; }
        }

        /// <summary>
        /// The enum defaults use the same Ask value as the four field initializers, keeping the
        /// attribute and the starting state in step.
        /// </summary>
        [DefaultValue( CaseRunnerAskChoice.Ask )]
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
        [Bindable( false ), Browsable( false )]
        public CaseRunnerAskChoice Results
        {
            get { return mResults; }
            set { mResults = value; }
        }

        [DefaultValue( CaseRunnerAskChoice.Ask )]
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
        [Bindable( false ), Browsable( false )]
        public CaseRunnerAskChoice Adjustments
        {
            get { return mAdjustments; }
            set { mAdjustments = value; }
        }

        [DefaultValue( CaseRunnerAskChoice.Ask )]
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
        [Bindable( false ), Browsable( false )]
        public CaseRunnerAskChoice Outputs
        {
            get { return mOutputs; }
            set { mOutputs = value; }
        }

        [DefaultValue( CaseRunnerAskChoice.Ask )]
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
        [Bindable( false ), Browsable( false )]
        public CaseRunnerAskChoice OutputAdjustments
        {
            get { return mOutputAdjustments; }
            set { mOutputAdjustments = value; }
        }

    }
}
