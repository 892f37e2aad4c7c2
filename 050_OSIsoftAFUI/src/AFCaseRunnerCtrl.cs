using System;
using System.Collections;
using System.Collections.Specialized;
using System.Globalization;
using System.Text;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using System.Drawing;
using System.Diagnostics;
using System.Security.Permissions;
using System.ComponentModel;

using OSIsoft.AF;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.Data;
using OSIsoft.AF.Modeling;
using OSIsoft.AF.Time;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.UI.Properties;
using System.Security;

namespace OSIsoft.AF.UI {
    /// <summary>
    /// Takes its post-process pass and change events from AFBaseEventControl; as an IAFTraceSource
    /// it receives trace text through the WriteLine overloads and re-raises it as
    /// TraceMessageArrived.
    /// </summary>
    public class AFCaseRunnerCtrl : AFBaseEventControl, IAFTraceSource
    {

        #region delegates

        /// <summary>
        /// Delegate that allows us to put the cursor back to an Arrow, even after the writes
        ///  are complete.
        /// </summary>
        private delegate bool CancelMessageDelegate();
        /// <summary>
        /// Both delegates share ButtonAction's signature so that ButtonAction and ButtonActionCall
        /// can hand themselves to Control.Invoke and re-run on the owning thread when
        /// InvokeRequired is true.
        /// </summary>
        private delegate CaseRunnerButtonAction ButtonActionDelegate(CaseRunnerButton ID, bool bRunAsNeeded, bool priorAction);
        private delegate CaseRunnerButtonAction ButtonActionCallDelegate(CaseRunnerButton ID, bool bRunAsNeeded, bool priorAction);

        #endregion delegates

        #region constants

        /// <summary>
        /// Padding between a button's edge and its content: the image is inset by it from the left
        /// and the check box from the right, and the full spacing below is added once to each
        /// button's width and height in GetButtonSize.
        /// </summary>
        private const int kiHalfButtonSpacing = 4;
        private const int kiButtonSpacing = kiHalfButtonSpacing * 2;

        /// <summary>
        /// Positions of the tiles that ImageList.AddStrip cuts from the case runner bitmap in the
        /// constructor; each button keeps its own index, and the warning tile is pulled out
        /// separately for OnPaint.
        /// </summary>
        private const int kiCollectElementsImageIndex = 0;
        private const int kiCollectTransfersImageIndex = 1;
        private const int kiCollectInputsImageIndex = 2;
        private const int kiRunImageIndex = 3;
        private const int kiPublishImageIndex = 4;
        private const int kiWarningImageIndex = 5;

        /// <summary>
        /// Progress bar geometry: in horizontal layout the bar is kiProgressBarHeight tall and sits
        /// kiProgressBarSpacing below the buttons; in vertical layout it is a column
        /// kiProgressBarWidth wide at the left, inside the gutter that ButtonStartingX leaves.
        /// </summary>
        private const int kiProgressBarHeight = 10;
        private const int kiProgressBarWidth = 10;
        private const int kiProgressBarSpacing = 4;
        #endregion constants

        #region string constants
        /// <summary>
        /// Value names under RegistryKey read by RetrieveRegistrySettings and written by
        /// SaveRegistrySettings and SaveCheck; renaming one means values already stored under the
        /// old name are no longer read.
        /// </summary>
        private const string ksRunAsNeeded = "RunAsNeeded";
        private const string ksCollectElementsRunAsNeeded = "CollectElementsRunAsNeeded";
        private const string ksCollectTransfersRunAsNeeded = "CollectTransfersRunAsNeeded";
        private const string ksCollectInputsRunAsNeeded = "CollectInputsRunAsNeeded";
        private const string ksRunRunAsNeeded = "RunRunAsNeeded";
        private const string ksClearLog = "ClearLog";
        private const string ksShowRunAsNeededCheckBoxes = "ShowRunAsNeededCheckBoxes";
        private const string ksHorizontalLayout = "HorizontalLayout";
        private const string ksShowText = "ShowText";
        private const string ksResults = "Results";
        private const string ksAdjustments = "Adjustments";
        private const string ksOutputs = "Outputs";
        private const string ksOutputAdjustments = "OutputAdjustments";
        #endregion

        #region member variables

        /// <summary>
        /// Text of the last button whose ButtonActionCall got through its body; set at the end of
        /// that method.
        /// </summary>
        string mLastAction = String.Empty;
        private int mCheckBoxWidth = 14;
        bool mbMouseDown;
        bool mbPressed;
        bool mbOnCheckBox;
        /// <summary>
        /// Dirty flags for the cached counts: ElementCount recounts while mDoElementsRecount is
        /// set, TransferCount while either flag is set, and the collect methods set them again
        /// before calling the case.
        /// </summary>
        private bool mDoElementsRecount = true;
        private bool mDoFullRecount = true;
        private bool mbLayoutComplete = false;
        /// <summary>
        /// While set, Pending with the ignore check reports nothing pending and ContainsFailedItem
        /// reports no failures; ButtonActionCall sets it when the user chooses to go on after a
        /// failed step, and each public entry point clears it.
        /// </summary>
        private bool mbIgnoreFailedItems = false;
        /// <summary>
        /// Set once the user confirms a cancel; case_Executing then cancels each further case
        /// execution, and the finally block of ButtonAction clears it again.
        /// </summary>
        private bool mUserCanceledOperation = false;
        /// <summary>
        /// Gate read by the LastStatusMessage setter; UpdateFollowers sets it from its argument,
        /// which every caller here passes as false, so refreshing later steps leaves the message
        /// drawn beside the buttons unchanged.
        /// </summary>
        bool mUpdateLastStatusMessage = true;
        bool mExecuteActionsInBackground = true;
        string mLastStatusMessage = String.Empty;
        string mCollectElementsStatusMessage = String.Empty;
        string mCollectTransfersStatusMessage = String.Empty;
        string mCollectInputsStatusMessage = String.Empty;
        string mRunStatusMessage = String.Empty;
        string mPublishStatusMessage = String.Empty;
        string mRegistryLocation = "Default";
        int mElementsCount = 0;
        int mTransfersCount = 0;
        string mErrorMessage = String.Empty;
        /// <summary>
        /// Index into CaseButtons of the step the pending marker points at; OnPaint compares each
        /// button's index with it.
        /// </summary>
        int mNextID;
        string mCurrentAction = String.Empty;
        /// <summary>
        /// Used as a set keyed by CaseRunnerButton with null values; it holds the steps already
        /// attempted in the current request so a recursive run-as-needed pass runs each step at
        /// most once, and each entry point clears it first.
        /// </summary>
        HybridDictionary mAlreadyRan = new HybridDictionary();
        AFAnalysis mAFAnalysis = null;
        AFAnalysisRule mAFAnalysisRule = null;
        AFCase mAFCase = null;
        /// <summary>
        /// Filled with adjusted output results by HasOutputAdjustments(true) and read later by
        /// ClearOutputAdjustments, so the two must be called in that order.
        /// </summary>
        private ArrayList mAdjustmentResults = new ArrayList();
        /// <summary>
        /// Size of one image tile before scaling; the constructor scales it, and GetButtonSize and
        /// DrawButtonImage use the scaled value.
        /// </summary>
        Size mBitmapSize = new Size(16, 15);

        /// <summary>
        /// Sets keyed by CaseRunnerButton with null values: a failed step keeps its failure text
        /// until a later run removes it from the first set, and the second set records steps the
        /// Update* methods find complete.
        /// </summary>
        HybridDictionary mFailedActions = new HybridDictionary();
        HybridDictionary mSucceededList = new HybridDictionary();

        AFCaseButtons mCaseButtons = new AFCaseButtons();

        /// <summary>
        /// Button under the pointer at the last left press; ExecuteActiveCaseButton acts on it and
        /// then clears it.
        /// </summary>
        internal AFCaseButton mActiveCaseButton = null;

        private ImageList imageList;

        /// <summary>
        /// GDI objects for the progress bar; Dispose releases them and sets the fields to null.
        /// </summary>
        Pen mVerticalProgressLinePen = new Pen(Color.White);
        Brush mFailedBrush = new SolidBrush(Color.Yellow);
        Brush mSucceededBrush = new SolidBrush(Color.Green);
        Brush mUncheckedBrush = new SolidBrush(Color.DarkGray);

        /// <summary>
        /// Warning tile drawn before the status text while ErrorMessage is not empty; stays null
        /// when the strip holds too few tiles.
        /// </summary>
        System.Drawing.Image mWarningImage = null;

        private AFTraceListener logTraceListener = null;
        // The CaseRunnerConfig object is the underlying object used to read and save registry settings.
        internal CaseRunnerConfig mCaseRunnerConfig = new CaseRunnerConfig();
        /// <summary>
        /// Request for a full UpdateFields on the next post-process pass; see the UpdateTheFields
        /// property.
        /// </summary>
        private bool mUpdateTheFields = false;
        /// <summary>
        /// Counts ButtonActionCall invocations that get past its early returns and reach the point
        /// where the step is marked as attempted.
        /// </summary>
        int mOperationsPerformed = 0;

        /// <summary>
        /// Request to raise StatusMessageChanged on the next post-process pass.
        /// </summary>
        private bool mTheStatusMessageChanged = false;

        private IContainer components;
        private ToolTip toolTip;
        private ContextMenuStrip contextMenuStrip;
        private ToolStripMenuItem configureToolStripMenuItem;
        private ToolStripMenuItem copyTextToolStripMenuItem;
        private Timer timer;

        #endregion member variables

        #region constructors

		public AFCaseRunnerCtrl() : base()
        {
            InitializeComponent();

            // Scales the bitmap size and check box width once through AFOperations, before any
            // layout uses them; the image list below keeps the 16 by 15 tile size, because
            // AddStrip cuts the bitmap by that size.
            BitmapSize = AFOperations.ScaleSize(BitmapSize);
            CheckBoxWidth = AFOperations.ScaleInt(CheckBoxWidth);

            imageList = new ImageList();
            imageList.ColorDepth = ColorDepth.Depth24Bit;
            imageList.ImageSize = new Size(16, 15);
            // Magenta pixels in the strip are rendered transparent.
            imageList.TransparentColor = Color.Magenta;

            Bitmap bitmap = Resources.afimageCaseRunner;   
            // AddStrip cuts the bitmap into ImageSize tiles from left to right, which is the order
            // the image index constants assume.
            imageList.Images.AddStrip(bitmap);
            // The warning tile is only taken when the strip actually yields that many tiles,
            // leaving mWarningImage null otherwise so OnPaint skips it.
            if (imageList.Images.Count > kiWarningImageIndex)
                mWarningImage = imageList.Images[kiWarningImageIndex];

            // The order of adding is the step order: Pending, ButtonActionCall and UpdateFollowers
            // treat lower indices as prerequisites of higher ones, and GetNextItemID and
            // SetStateMessage rely on these positions.
            AFCaseButton button = new AFCaseButton(this, Resources.LABEL_CollectElements, kiCollectElementsImageIndex, CaseRunnerButton.CollectElements);
            button.ButtonID = CaseRunnerButton.CollectElements;
            CaseButtons.Add(button);
            AFCaseButton button2 = new AFCaseButton(this, Resources.LABEL_CollectTransfers, kiCollectTransfersImageIndex, CaseRunnerButton.CollectTransfers);
            button2.ButtonID = CaseRunnerButton.CollectTransfers;
            CaseButtons.Add(button2);
            AFCaseButton button3 = new AFCaseButton(this, Resources.LABEL_CollectInputs, kiCollectInputsImageIndex, CaseRunnerButton.CollectInputs);
            button3.ButtonID = CaseRunnerButton.CollectInputs;
            CaseButtons.Add(button3);
            AFCaseButton button4 = new AFCaseButton(this, Resources.LABEL_Run, kiRunImageIndex, CaseRunnerButton.Run);
            button4.ButtonID = CaseRunnerButton.Run;
            CaseButtons.Add(button4);
            AFCaseButton button5 = new AFCaseButton(this, Resources.LABEL_Publish, kiPublishImageIndex, CaseRunnerButton.Publish);
            // Publish gets no run-as-needed check box, so no box is drawn or hit-tested for it and
            // the progress bar never paints its segment gray.
            button5.SupportsCheckBox = false;
            button5.ButtonID = CaseRunnerButton.Publish;
            CaseButtons.Add(button5);

            // Creates the trace listener with this control as its source; Dispose removes it
            // again.
            AddTraceListener();
		}

        /// <summary>
        /// Text sizes depend on Font, so each button recomputes its own; a failure on one button is
        /// swallowed so the rest are still updated.
        /// </summary>
        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);

            if (CaseButtons != null && CaseButtons.Count > 0)
            {
                foreach (AFCaseButton afCaseButton in CaseButtons)
                {
                    try
                    {
                        afCaseButton.RecalculateTextSize();
                    }
                    catch (Exception)
                    {
                        // do nothing
                    }
                }
            }
        }

        #endregion constructors

        #region tracing methods

        /// <summary>
        /// Drops everything up to and including the first "]:" and trims the rest, so "[Run]:
        /// failed " becomes "failed"; text ending right after "]:" becomes empty, and null or empty
        /// text comes back unchanged.
        /// </summary>
        private string StripStackCalls(string text)
        {
            if (String.IsNullOrEmpty(text))
                return text;

            int index = text.IndexOf("]:", StringComparison.Ordinal);
            if (index >= 0)
            {
                // Skips the two characters of the marker itself.
                index += 2;

                int iLength = text.Length - index;
                if (iLength > 0)
                    text = text.Substring(index, iLength);
                else
                    text = String.Empty;
            }
            return text.Trim();
        }

        /// <summary>
        /// Both overloads strip the prefix and relay the text as a TraceMessageArrived event; this
        /// one keeps the given event type, the other uses Information.
        /// </summary>
        public void WriteLine(TraceEventType eventType, String text)
        {
            text = StripStackCalls(text);

            // Just relay the information to our event handler
            TraceDataEventArgs tde = new TraceDataEventArgs(eventType, text);
            OnTraceMessageArrived(tde);
        }

        public void WriteLine(String text)
        {
            text = StripStackCalls(text);

            // Just relay the information to our event handler
            TraceDataEventArgs tde = new TraceDataEventArgs(TraceEventType.Information, text);
			OnTraceMessageArrived(tde);
        }

        /// <summary>
        /// True while a listener made by AddTraceListener is held; AddTraceListener checks it so
        /// repeated calls create at most one listener.
        /// </summary>
        public bool HasTraceListener
        {
            get
            {
                return (logTraceListener != null);
            }
        }

        public void AddTraceListener()
        {
            if (HasTraceListener == false)
                logTraceListener = new AFTraceListener(this);
        }

        /// <summary>
        /// Disposes the listener and forgets it; if Dispose throws, the exception is swallowed and
        /// the field keeps the old listener.
        /// </summary>
        public void RemoveTraceListener()
        {
            if (logTraceListener != null)
            {
                try
                {
                    logTraceListener.Dispose();
                    logTraceListener = null;
                }
                catch (Exception)
                {
                }
            }
        }
		#endregion tracing methods

        #region dispose methods
        /// <summary>
        /// Managed cleanup runs only when disposing, starting with unhooking the case's Executing
        /// handler; an exception stops the remaining cleanup steps but is swallowed, and
        /// base.Dispose still runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                    if (mAFCase != null)
                        RemoveExecutingEvent(mAFCase);

                    RemoveTraceListener();

                    if (components != null)
                        components.Dispose();

                    if (imageList != null)
                        imageList.Dispose();
                    imageList = null;

                    if (mVerticalProgressLinePen != null)
                        mVerticalProgressLinePen.Dispose();
                    mVerticalProgressLinePen = null;

                    if (mUncheckedBrush != null)
                        mUncheckedBrush.Dispose();
                    mUncheckedBrush = null;
                    if (mSucceededBrush != null)
                        mSucceededBrush.Dispose();
                    mSucceededBrush = null;
                    if (mFailedBrush != null)
                        mFailedBrush.Dispose();
                    mFailedBrush = null;
                }
                catch (Exception)
                {
                    // do nothing
                }
            }
			base.Dispose(disposing);
        }
        #endregion dispose methods

        #region properties

        /// <summary>
        /// The ordered button list; indices into it are the step order used throughout the control.
        /// </summary>
        AFCaseButtons CaseButtons
        {
            get
            {
                return mCaseButtons;
            }
            set
            {
                mCaseButtons = value;
            }
        }

        #endregion properties

        #region delegate and events

        /// <summary>
        /// Event raised prior to button performing it's default action.
        /// </summary>
        [Category("AF")]
        [Description("Event raised prior to button performing it's default action.")]
        public event BeforeButtonClickedEventHandler BeforeButtonClicked;

        /// <summary>
        /// Raise BeforeButtonClicked event.
        /// </summary>
        /// <param name="e">BeforeButtonClickedEventArgs</param>
        protected virtual void OnBeforeButtonClicked(BeforeButtonClickedEventArgs e)
        {
            if (BeforeButtonClicked != null)
                BeforeButtonClicked(this, e);
        }

        public delegate void BeforeButtonClickedEventHandler(object sender, BeforeButtonClickedEventArgs e);

        /// <summary>
        /// Event raised when button is clicked.
        /// </summary>
        [Category("AF")]
        [Description("Event raised when button is clicked.")]
        public event ButtonClickedEventHandler ButtonClicked;

        /// <summary>
        /// Raise ButtonClicked event.
        /// </summary>
        /// <param name="e">ButtonClickedEventArgs</param>
        protected virtual void OnButtonClicked(ButtonClickedEventArgs e)
        {
            if (ButtonClicked != null)
                ButtonClicked(this, e);
        }

        public delegate void ButtonClickedEventHandler(object sender, ButtonClickedEventArgs e);

        /// <summary>
        /// Event raised when trace message has arrived.
        /// </summary>
        [Category("AF")]
        [Description("Event raised when trace message has arrived.")]
        public event TraceMessageArrivedEventHandler TraceMessageArrived;

        /// <summary>
        /// Raise TraceMessageArrived event.
        /// </summary>
        /// <param name="e">TraceDataEventArgs</param>
        protected virtual void OnTraceMessageArrived(TraceDataEventArgs e)
        {
            if (TraceMessageArrived != null)
                TraceMessageArrived(this, e);
        }

        public delegate void TraceMessageArrivedEventHandler(object sender, TraceDataEventArgs e);

        /// <summary>
        /// Event raised when status message changed.
        /// </summary>
        [Category("AF")]
        [Description("Event raised when status message changed.")]
        public event StatusMessageChangedEventHandler StatusMessageChanged;

        /// <summary>
        /// Raise StatusMessageChanged event.
        /// </summary>
        /// <param name="e">EventArgs</param>
        protected virtual void OnStatusMessageChanged(EventArgs e)
        {
            if (StatusMessageChanged != null)
                StatusMessageChanged(this, e);
        }

        public delegate void StatusMessageChangedEventHandler(object sender, EventArgs e);

        /// <summary>
        /// Event raised when initial button is pressed.
        /// </summary>
        [Category("AF")]
        [Description("Event raised when initial button is pressed.")]
        public event InitialButtonPressedEventHandler InitialButtonPressed;

        /// <summary>
        /// Raise InitialButtonPressed event.
        /// </summary>
        /// <param name="e">EventArgs</param>
        protected virtual void OnInitialButtonPressed(EventArgs e)
        {
            // Handler exceptions are swallowed here and in OnInitialButtonFinished, unlike
            // BeforeButtonClicked and ButtonClicked, whose handler exceptions reach the caller.
            try
            {
                if (InitialButtonPressed != null)
                    InitialButtonPressed(this, e);
            }
            catch (Exception)
            {
                // Just catch the exception because the event may or may not be wired.
            }
        }

        public delegate void InitialButtonPressedEventHandler(object sender, EventArgs e);

        /// <summary>
        /// Event raised when initial button is finished.
        /// </summary>
        [Category("AF")]
        [Description("Event raised when initial button is finished.")]
        public event InitialButtonFinishedEventHandler InitialButtonFinished;

        /// <summary>
        /// Raise InitialButtonFinished event.
        /// </summary>
        /// <param name="e">EventArgs</param>
        protected virtual void OnInitialButtonFinished(EventArgs e)
        {
            try
            {
                if (InitialButtonFinished != null)
                    InitialButtonFinished(this, e);
            }
            catch (Exception)
            {
                // Just catch the exception because the event may or may not be wired.
            }
        }

        public delegate void InitialButtonFinishedEventHandler(object sender, EventArgs e);

        /// <summary>
        /// The value lives in CaseRunnerConfig, so the registry load and the configuration dialog
        /// can overwrite it. Setting it only repaints; the control's size is recomputed when
        /// SetBoundsCore next runs, which UpdateCaseRunnerConfig triggers explicitly.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)] // Don't persist in the serializer
        [Category("AF")]
        [Description("If set, buttons are laid in a horizontal manner, vertical otherwise.")]
        [Bindable(false), Browsable(false)]
        public bool HorizontalLayout
        {
            get { return mCaseRunnerConfig.HorizontalLayout; }
            set
            {
                mCaseRunnerConfig.HorizontalLayout = value;
                Invalidate();
            }
        }
        #endregion delegate and events

        #region methods
        
        #region case_Executing call
        /// <summary>
        /// Unhooks case_Executing from a case; a null case is ignored.
        /// </summary>
        protected void RemoveExecutingEvent(AFCase oldCase)
        {
            if (oldCase != null)
                oldCase.Executing -= new EventHandler<AFCaseCancelEventArgs>(case_Executing);
        }
        /// <summary>
        /// Moves the Executing handler from the old case to the new one, so only the current case
        /// can be cancelled through this control.
        /// </summary>
        protected void AddExecutingEvent(AFCase newCase, AFCase oldCase)
        {
            if (oldCase != null)
                RemoveExecutingEvent(oldCase);
            if (newCase != null)
                newCase.Executing += new EventHandler<AFCaseCancelEventArgs>(case_Executing);
        }

        /// <summary>
        /// Goes through the same handler as the progress dialog's cancel button, so the user is
        /// asked to confirm; exceptions are swallowed.
        /// </summary>
        internal void CancelOperation()
        {
            try
            {
                CancelEventArgs e = new CancelEventArgs();
                dlg_CancelButtonPressed(this, e);
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Escape returns true whatever the user answers in the cancel prompt, so it never reaches
        /// base.ProcessCmdKey; every other key does.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Call the CaseOperation will check to see if we really want to cancel

            bool bMsgProcessed = true;
            
            if (keyData == Keys.Escape)
            {
                CancelOperation();
            }
            else
            {
                bMsgProcessed = false;
            }

            return bMsgProcessed || base.ProcessCmdKey(ref msg, keyData);
        }

        protected bool UserCanceledOperation
        {
            get
            {
                return mUserCanceledOperation;
            }
            set
            {
                mUserCanceledOperation = value;
            }
        }

        /// <summary>
        /// Once a cancel is confirmed, every Executing event from the current case is cancelled
        /// until ButtonAction's finally block clears UserCanceledOperation.
        /// </summary>
        void case_Executing(object sender, AFCaseCancelEventArgs e)
        {
            if (UserCanceledOperation)
            {
                e.Cancel = true;
            }
        }

        #endregion case_Executing call

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)] // Don't persist in the serializer
        [Bindable(false), Browsable(false)]
        public AFCase AFCase
        {
            get { return mAFCase; }
            set
            {
                // Assigning the same case again does nothing, and an invalid case is stored as
                // null. The Executing handler moves to the new case, the base-class event wiring
                // is rebuilt for it, the cached analysis is dropped so AFAnalysis reloads it, and
                // a full UpdateFields is queued for the next post-process pass rather than run
                // here.
                if (mAFCase != value)
                {
                    if (!AFHelper.AFValid(value))
                        value = null;

                    AddExecutingEvent(value, mAFCase);
                    RemoveAllAFEvents();

                    mAFAnalysis = null;
                    mAFCase = value;

                    AddObjectEvent(value);

                    UpdateTheFields = true;
                }
            }
        }

        protected override void FillInFields()
        {
            // We define our own FillInFields() routine so we are overriding the default
            // FillInFields() method. Instead of the default FillInFields() method filling in
            // our fields, we will call our own custom UpdateFields() method to update our
            // fields. Making this call empty to avoid calling the UpdateFields() every time
            // we touch the parent's AFCase. It won't be called until we actively need to
            // update the fields.
        }

        protected override void object_Changed(object sender, AFChangedEventArgs e)
        {
            base.object_Changed(sender, e);

            // Changes to the current case refresh the fields only when the case has no unsaved
            // edits afterwards, or when it is renamed; other changes leave the display as it is.
            if (Object.Equals(sender, AFCase))
            {
                if ((e.Action == AFChangeAction.Change && !AFCase.IsDirty) ||
                    e.Action == AFChangeAction.UpdateName)
                    UpdateTheFields = true;
            }
        }

        /// <summary>
        /// Setting true also asks the base class for a post-process pass; ExecutePostProcessEvent
        /// clears the flag before calling UpdateFields, so setting it several times before that
        /// pass yields one refresh.
        /// </summary>
        protected bool UpdateTheFields
        {
            get
            {
                return mUpdateTheFields;
            }
            set
            {
                mUpdateTheFields = value;
                if (value)
                    SetPostProcessEvent();
            }
        }

        /// <summary>
        /// Loaded from the case on first use and cached; the AFCase setter clears the cache when
        /// the case changes.
        /// </summary>
        private AFAnalysis AFAnalysis
        {
            get
            {
                if (mAFAnalysis == null && AFCase != null)
                    mAFAnalysis = AFCase.Analysis;
                return mAFAnalysis;
            }
        }

        private AFAnalysisRule AFAnalysisRule
        {
            get
            {
                if (mAFCase == null && AFCase != null)
                    mAFAnalysisRule = AFCase.AnalysisRule;
                return mAFAnalysisRule;
            }
        }

        /// <summary>
        /// The fields are refreshed before the status flag is checked because UpdateFields sets
        /// TheStatusMessageChanged; this order lets the same pass raise StatusMessageChanged for
        /// the refresh it just did.
        /// </summary>
        protected override void ExecutePostProcessEvent()
        {
            base.ExecutePostProcessEvent();

            if (UpdateTheFields)
            {
                UpdateTheFields = false;
                UpdateFields();
            }

            if (TheStatusMessageChanged)
            {
                TheStatusMessageChanged = false;
                OnStatusMessageChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// If set to true then all case actions will be executed in a background thread.
        /// </summary>
        [Category("AF")]
        [Description("If set to true then all case actions will be executed in a background thread.")]
        [DefaultValue(true)]
        [Bindable(true), Browsable(true)]
        public bool ExecuteActionsInBackground
        {
            // When false, and for CollectElements whatever the value, ButtonAction runs the step
            // directly on the calling thread with the control read-only; otherwise it shows an
            // ExecuteCaseOperations dialog and takes the step result from it.
            get
            {
                return mExecuteActionsInBackground;
            }
            set
            {
                mExecuteActionsInBackground = value;
            }
        }

        /// <summary>
        /// Registry location to recall the settings.
        /// </summary>
        [Category("AF")]
        [Description("Registry location to recall the settings.")]
        [DefaultValue("Default")]
        [Bindable(true), Browsable(true)]
        public string RegistryLocation
        {
            // Part of RegistryKey. Settings are read from it only on the first layout pass, so
            // changing it later redirects saves but does not reload values.
            get
            {
                return mRegistryLocation;
            }
            set
            {
                mRegistryLocation = value;
            }
        }

        /// <summary>
        /// Show the run as needed check boxes.
        /// </summary>
        [Category("AF")]
        [Description("Show the run as needed check boxes.")]
        [DefaultValue(true)]
        [Bindable(true), Browsable(true)]
        public bool ShowRunAsNeededCheckBoxes
        {
            // Stored in CaseRunnerConfig; while shown, every button is widened by CheckBoxWidth
            // and FindButton reports hits on the box.
            get
            {
                return mCaseRunnerConfig.ShowRunAsNeededCheckBoxes;
            }
            set
            {
                mCaseRunnerConfig.ShowRunAsNeededCheckBoxes = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Show text button, otherwise show bitmap only.
        /// </summary>
        [Category("AF")]
        [Description("Show text button, otherwise show bitmap only.")]
        [DefaultValue(true)]
        [Bindable(true), Browsable(true)]
        public bool ShowText
        {
            // When false, GetButtonSize ignores text sizes and DrawButton draws only the image.
            get
            {
                return mCaseRunnerConfig.ShowText;
            }
            set
            {
                mCaseRunnerConfig.ShowText = value;
                Invalidate();
            }
        }

		/// <summary>
		/// Collect elements.
		/// </summary>
        public void CollectElements()
        {
            // Runs the step directly, without run-as-needed, the ButtonAction dialog or the
            // BeforeButtonClicked and ButtonClicked events; errors are shown rather than thrown.
            // Afterwards the later steps' status and the marker are recomputed, because Pending
            // compares their times with this step's.
            try
            {
                IgnoreFailedItems = false;
                MyCollectElements();
            }
            catch (Exception ex)
            {
                DisplayErrorMessage(Resources.LABEL_CollectElements, ex);
            }
            UpdateFollowers(Resources.LABEL_CollectElements, false);
            UpdateNextID();
            Invalidate();
        }

        /// <summary>
        /// Collect transfers.
        /// </summary>
        /// <param name="bRunAsNeeded">Only collect transfers when needed.</param>
        public void CollectTransfers(bool bRunAsNeeded)
        {
            // With bRunAsNeeded the request goes through ButtonAction with AlreadyRan cleared, so
            // stale earlier steps run first and the inline or dialog path applies; ErrorMessage is
            // cleared afterwards so OnPaint drops the warning image. Without it only
            // MyCollectTransfers runs. SaveInitializingState and RestoreInitializingState are
            // paired through try/finally.
            try
            {
                IgnoreFailedItems = false;
                SaveInitializingState(true);

                DoFullRecount = true;

                if (bRunAsNeeded)
                {
                    AlreadyRan.Clear();
                    ButtonAction(CaseRunnerButton.CollectTransfers, true);
                    ErrorMessage = String.Empty;
                }
                else
                    MyCollectTransfers();
            }
            catch (Exception ex)
            {
                DisplayErrorMessage(Resources.LABEL_CollectTransfers, ex);
            }
            finally
            {
                RestoreInitializingState();
            }

            UpdateFollowers(Resources.LABEL_CollectTransfers, false);
            UpdateNextID();
            Invalidate();
        }

        /// <summary>
        /// Collect inputs.
        /// </summary>
        /// <param name="bRunAsNeeded">Only collect inputs when needed.</param>
        public void CollectInputs(bool bRunAsNeeded)
        {
            // Same pattern as CollectTransfers for the inputs step; the full recount flag is set
            // here too, so the next TransferCount reads the case again.
            try
            {
                IgnoreFailedItems = false;
                SaveInitializingState(true);

                DoFullRecount = true;

                if (bRunAsNeeded)
                {
                    AlreadyRan.Clear();
                    ButtonAction(CaseRunnerButton.CollectInputs, true);
                    ErrorMessage = String.Empty;
                }
                else
                    MyCollectInputs();
            }
            catch (Exception ex)
            {
                DisplayErrorMessage(Resources.LABEL_CollectInputs, ex);
            }
            finally
            {
                RestoreInitializingState();
            }

            UpdateFollowers(Resources.LABEL_CollectInputs, false);
            UpdateNextID();
            Invalidate();
        }

        /// <summary>
        /// Run.
        /// </summary>
        /// <param name="bRunAsNeeded">Only run when needed.</param>
        public void Run(bool bRunAsNeeded)
        {
            // Same pattern for Run; unlike the collect methods, no recount flag is set.
            try
            {
                IgnoreFailedItems = false;

                SaveInitializingState(true);

                if (bRunAsNeeded)
                {
                    AlreadyRan.Clear();
                    ButtonAction(CaseRunnerButton.Run, true);
                    ErrorMessage = String.Empty;
                }
                else
                    MyRun();
            }
            catch (Exception ex)
            {
                DisplayErrorMessage(Resources.LABEL_Run, ex);
            }
            finally
            {
                RestoreInitializingState();
            }

            UpdateFollowers(Resources.LABEL_Run, false);
            UpdateNextID();
            Invalidate();
        }

        /// <summary>
        /// Publish.
        /// </summary>
        /// <param name="bRunAsNeeded">Only publish when needed.</param>
        public void Publish(bool bRunAsNeeded)
        {
            // Same pattern for Publish.
            try
            {
                IgnoreFailedItems = false;
                SaveInitializingState(true);

                if (bRunAsNeeded)
                {
                    AlreadyRan.Clear();
                    ButtonAction(CaseRunnerButton.Publish, true);
                    ErrorMessage = String.Empty;
                }
                else
                    MyPublish();
            }
            catch (Exception ex)
            {
                DisplayErrorMessage(Resources.LABEL_Publish, ex);
            }
            finally
            {
                RestoreInitializingState();
            }

            UpdateFollowers(Resources.LABEL_Publish, false);
            UpdateNextID();
            Invalidate();
        }

        #region common button methods

        /// <summary>
        /// Returns null when the ID is not in CaseButtons.
        /// </summary>
        internal AFCaseButton FindCaseButton(CaseRunnerButton ID)
        {
            int index = -1;
            return FindCaseButton(ID, ref index);
        }
        /// <summary>
        /// index receives CaseButtons.FindIndex's result and stays negative when nothing matches.
        /// </summary>
        internal AFCaseButton FindCaseButton(CaseRunnerButton ID, ref int index)
        {
            AFCaseButton theCaseButton = null;
            index = CaseButtons.FindIndex(ID);
            if (index >= 0)
            {
                theCaseButton = CaseButtons[index];
            }
            return theCaseButton;
        }

        internal AFCaseButton FindCaseButton(string name)
        {
            int index = -1;
            return FindCaseButton(name, ref index);
        }
        /// <summary>
        /// Looks a button up by name as AFCaseButtons.FindIndex(string) matches it; a null or empty
        /// name returns null and leaves index as the caller passed it.
        /// </summary>
        internal AFCaseButton FindCaseButton(string name, ref int index)
        {
            if (String.IsNullOrEmpty(name))
                return null;
            
            AFCaseButton theCaseButton = null;
            index = CaseButtons.FindIndex(name);
            if (index >= 0)
            {
                theCaseButton = CaseButtons[index];
            }
            return theCaseButton;
        }

        /// <summary>
        /// priorAction false marks a top-level request, so ButtonActionCall refreshes the following
        /// steps when it finishes.
        /// </summary>
        internal CaseRunnerButtonAction ButtonAction(CaseRunnerButton ID, bool bRunAsNeeded)
        {
            return ButtonAction(ID, bRunAsNeeded, false);
        }

        /// <summary>
        /// A step is run as a prerequisite only when its check box is ticked and Pending, with the
        /// ignore check, says it is stale; after the user chose to continue past a failure,
        /// IgnoreFailedItems makes this false for every remaining prerequisite.
        /// </summary>
        internal bool ValidItem(AFCaseButton caseButton)
        {
            if (caseButton != null && caseButton.Checked)
            {
                AFTime date = AFTime.MinValue;
                if (Pending(caseButton.ButtonID, ref date, true) == true)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// True while ButtonAction runs; mouse presses, releases and ExecuteActiveCaseButton are
        /// ignored meanwhile.
        /// </summary>
        private bool CurrentlyExecutingAction
        {
            get;
            set;
        }

        /// <summary>
        /// Entry point for every button request; off the owning thread the whole call is re-invoked
        /// on it. The result stays Failed unless the inline call or the dialog produces another
        /// value, and a dialog that closes with anything other than OK leaves Failed.
        /// </summary>
        internal CaseRunnerButtonAction ButtonAction(CaseRunnerButton ID, bool bRunAsNeeded, bool priorAction)
        {
            CaseRunnerButtonAction retValue = CaseRunnerButtonAction.Failed;

            if (InvokeRequired)
            {
                ButtonActionDelegate DoIt = new ButtonActionDelegate(ButtonAction);
                retValue = (CaseRunnerButtonAction)Invoke(DoIt, ID, bRunAsNeeded, priorAction);
                return retValue;
            }

            bool saveReadOnly = ReadOnly;
            bool bInitialButtonPressedCalled = false;
            try
            {
                CurrentlyExecutingAction = true;
                // CollectElements never uses the dialog. The inline path makes the control
                // read-only and raises InitialButtonPressed, and only that path raises
                // InitialButtonFinished and restores ReadOnly in the finally block.
                if (ExecuteActionsInBackground == false || ID == CaseRunnerButton.CollectElements)
                {
                    ReadOnly = true;
                    OnInitialButtonPressed(EventArgs.Empty);
                    bInitialButtonPressedCalled = true;
                    
                    // Returning from inside the try still runs the finally block below.
                    return ButtonActionCall(ID, bRunAsNeeded, priorAction);
                }
                else
                {
                    ExecuteCaseOperations dlgExecuteCaseOperations = null;
                    try
                    {
                        dlgExecuteCaseOperations = new ExecuteCaseOperations();
                        // The dialog's cancel button is routed to dlg_CancelButtonPressed and
                        // unhooked again in the finally block before the dialog is disposed.
                        dlgExecuteCaseOperations.CancelButtonPressed += new ExecuteCaseOperations.CancelButtonPressedEventHandler(dlg_CancelButtonPressed);

                        dlgExecuteCaseOperations.CaseRunnerButtonID = ID;
                        dlgExecuteCaseOperations.RunAsNeeded = bRunAsNeeded;
                        dlgExecuteCaseOperations.PriorAction = priorAction;
                        // The dialog is given the request and this control; its
                        // CaseRunnerButtonAction is read only when ShowDialog returns OK.
                        dlgExecuteCaseOperations.CaseRunnerControl = this;

                        DialogResult result = dlgExecuteCaseOperations.ShowDialog(this);
                        if (result == DialogResult.OK)
                        {
                            retValue = dlgExecuteCaseOperations.CaseRunnerButtonAction;
                        }
                    }
                    finally
                    {
                        if (dlgExecuteCaseOperations != null)
                        {
                            dlgExecuteCaseOperations.CancelButtonPressed -= new ExecuteCaseOperations.CancelButtonPressedEventHandler(dlg_CancelButtonPressed);
                            dlgExecuteCaseOperations.Dispose();
                            dlgExecuteCaseOperations = null;
                        }
                    }
                }
            }
            finally
            {
                if (bInitialButtonPressedCalled)
                {
                    OnInitialButtonFinished(EventArgs.Empty);
                    ReadOnly = saveReadOnly;
                }
                // Clearing the cancel flag here limits a confirmed cancel to the request that was
                // running; focus returns to the control so keyboard navigation continues.
                UserCanceledOperation = false;
                Focus();

                CurrentlyExecutingAction = false;
            }

            return retValue;
        }
 
        /// <summary>
        /// Asks the user to confirm: Yes records the cancel, sets e.Cancel to true and writes a
        /// trace line; No sets e.Cancel to false. Exceptions are swallowed and leave e as it was.
        /// </summary>
        void dlg_CancelButtonPressed(object sender, CancelEventArgs e)
        {
            try
            {
                if (CancelMessage() == true)
                {
                    UserCanceledOperation = true;
                    e.Cancel = true;
                    WriteLine(Resources.MSG_UserCanceledCaseOperation);
                }
                else
                {
                    e.Cancel = false;
                }
            }
            catch (Exception)
            {
            }
        }

        internal int OperationsPerformed
        {
            get { return mOperationsPerformed; }
            set { mOperationsPerformed = value; }
        }

        /// <summary>
        /// Shows a Yes/No prompt naming CurrentAction on the owning thread, invoking itself there
        /// when needed, and returns true only for Yes.
        /// </summary>
        internal bool CancelMessage()
        {
            bool retValue = false;
            if (InvokeRequired)
            {
                CancelMessageDelegate DoIt = new CancelMessageDelegate(CancelMessage);
                retValue = (bool)Invoke(DoIt);
            }
            else
            {
                string sMessage = string.Format(CultureInfo.CurrentCulture, Resources.MSG_DoYouWantToCancelAction, CurrentAction);
                // The resource text holds backslash-r backslash-n as literal characters; they are
                // turned into real line breaks here.
                sMessage = sMessage.Replace("\\r\\n", "\r\n");
                retValue = (MessageBox.Show(this,
                  sMessage,
                  Resources.MSG_UserCancelInProgress,
                  MessageBoxButtons.YesNo,
                  MessageBoxIcon.Question) == DialogResult.Yes);
            }
            return retValue;
        }

        /// <summary>
        /// Button text of the step in progress with the mnemonic ampersand removed; the cancel
        /// prompt shows it.
        /// </summary>
        protected string CurrentAction
        {
            get
            {
                return mCurrentAction;
            }
            set
            {
                mCurrentAction = value;
            }
        }

        protected bool UserCanceledTheOperations()
        {
            return UserCanceledOperation;
        }

        /// <summary>
        /// Runs one step, after its stale prerequisites when bRunAsNeeded is set, and returns OK,
        /// Failed, Stop or AlreadyRan. A null case counts as OK, a confirmed cancel as Stop, and a
        /// step already attempted in this request as AlreadyRan; these checks come before the
        /// thread check, so they read shared state on the calling thread.
        /// </summary>
        internal CaseRunnerButtonAction ButtonActionCall(CaseRunnerButton ID, bool bRunAsNeeded, bool priorAction)
        {
            CaseRunnerButtonAction retValue = CaseRunnerButtonAction.Failed;

            if (AFCase == null)
                return CaseRunnerButtonAction.OK;

            if (UserCanceledTheOperations())
                return CaseRunnerButtonAction.Stop;

            ErrorMessage = String.Empty;

            // This keeps the recursion finite: every step is marked before it runs, so a
            // prerequisite reached a second time in one request answers AlreadyRan.
            if (AlreadyRan.Contains(ID))
            {
                retValue = CaseRunnerButtonAction.AlreadyRan;
                return retValue;
            }

            if (InvokeRequired)
            {
                ButtonActionCallDelegate buttonActionCall = new ButtonActionCallDelegate(ButtonActionCall);
                retValue = (CaseRunnerButtonAction)Invoke(buttonActionCall, ID, bRunAsNeeded, priorAction);
                return retValue;
            }

            // The step is counted and marked as attempted before anything can fail, so even a
            // failed or stopped step is not retried within the same request.
            OperationsPerformed++;
            AlreadyRan[ID] = (Object)null;

            // Drops an earlier failure so the Update* methods treat the step as live again.
            RemoveFailedItem(ID);

            DateTime startTime = DateTime.MinValue;

            int index = 0;
            AFCaseButton button = FindCaseButton(ID, ref index);
            // A missing button fails before the try block, so ButtonClicked is not raised for it.
            if (button == null)
                return CaseRunnerButtonAction.Failed;

            CurrentAction = DrawingHelper.StripAmpersand(button.Text);
            try
            {
                try
                {
                    if (bRunAsNeeded)
                    {
                        // Walks the earlier buttons in order. Example: Run at index 3 with
                        // elements current and transfers stale: index 0 is skipped, index 1 runs
                        // recursively, then index 2 is checked again and Pending now sees
                        // transfers newer than inputs, so inputs run too. Each prerequisite runs
                        // with priorAction true, so it does not refresh the followers itself.
                        for (int i = 0; i < index; i++)
                        {
                            AFCaseButton buttonOtherPreviousAdded = CaseButtons[i];
                            if (ValidItem(buttonOtherPreviousAdded))
                            {
                                if (UserCanceledTheOperations())
                                    return CaseRunnerButtonAction.Stop;

                                retValue = ButtonActionCall(buttonOtherPreviousAdded.ButtonID, true, true);
                                // Stop ends the whole request; OK records success and moves the
                                // marker; AlreadyRan leaves the loop; Failed falls through to the
                                // next prerequisite.
                                if (retValue == CaseRunnerButtonAction.Stop)
                                {
                                    return retValue;
                                }
                                else if (retValue == CaseRunnerButtonAction.OK)
                                {
                                    UpdateNextID();
                                    AddCheckedItem(buttonOtherPreviousAdded.ButtonID);
                                    Invalidate();
                                }
                                else if (retValue == CaseRunnerButtonAction.AlreadyRan)
                                {
                                    break;
                                }
                            }
                        }
                    }

                    if (UserCanceledTheOperations())
                        return CaseRunnerButtonAction.Stop;

                    // Hosts can veto the step itself after its prerequisites have already run; a
                    // veto returns Stop.
                    BeforeButtonClickedEventArgs beforeButtonClickedEventArgs = new BeforeButtonClickedEventArgs(button.ButtonID);
                    OnBeforeButtonClicked(beforeButtonClickedEventArgs);
                    if (beforeButtonClickedEventArgs.Cancel == true)
                        return CaseRunnerButtonAction.Stop;

                    switch (button.ButtonID)
                    {
						case CaseRunnerButton.CollectElements:
                            startTime = DateTime.UtcNow;
							if (MyCollectElements())
								retValue = CaseRunnerButtonAction.OK;
							else
								retValue = CaseRunnerButtonAction.Failed;
							break;
						case CaseRunnerButton.CollectTransfers:
                            startTime = DateTime.UtcNow;
							if (MyCollectTransfers())
								retValue = CaseRunnerButtonAction.OK;
							else
								retValue = CaseRunnerButtonAction.Failed;
							break;
						case CaseRunnerButton.CollectInputs:
                            // Before collecting inputs on a case that has input results, the
                            // Results setting decides: Always resets the case, clearing all
                            // adjustments first when Adjustments is also Always; Ask shows the
                            // dialog and stops on Cancel; any other value leaves the results in
                            // place.
                            if (HasInputs())
                            {
                                if (Results == CaseRunnerAskChoice.Always)
                                {
                                    startTime = DateTime.UtcNow;

                                    if (Adjustments == CaseRunnerAskChoice.Always)
                                    {
                                        ClearAllAdjustments();
                                    }
                                    AFCase.Reset(true, true);
                                }
                                else if (Results == CaseRunnerAskChoice.Ask)
                                {
                                    DialogResult response = DoNotAskAgainDlgInputs(ref startTime);
                                    if (response == DialogResult.Cancel)
                                        return CaseRunnerButtonAction.Stop;
                                }
                            }

                            if (startTime == DateTime.MinValue)
                                startTime = DateTime.UtcNow;

                            if (MyCollectInputs())
								retValue = CaseRunnerButtonAction.OK;
							else
								retValue = CaseRunnerButtonAction.Failed;
							break;
						case CaseRunnerButton.Run:

                            // Same decision for Run, using the Outputs and OutputAdjustments
                            // settings; output adjustments are cleared only when the freshly
                            // rebuilt list of adjusted outputs is not empty.
                            if (HasOutputs())
                            {
                                if (Outputs == CaseRunnerAskChoice.Always)
                                {
                                    startTime = DateTime.UtcNow;
                                    if (OutputAdjustments == CaseRunnerAskChoice.Always &&
                                        HasOutputAdjustments(true))
                                    {
                                        ClearOutputAdjustments();
                                    }
                                    AFCase.Reset(false, true);
                                }
                                else if (Outputs == CaseRunnerAskChoice.Ask)
                                {
                                    DialogResult response = DoNotAskAgainDlgOutputs(ref startTime);
                                    if (response == DialogResult.Cancel)
                                        return CaseRunnerButtonAction.Stop;
                                }
                            }
                            if (startTime == DateTime.MinValue)
                                startTime = DateTime.UtcNow;

                            if (MyRun())
								retValue = CaseRunnerButtonAction.OK;
							else
								retValue = CaseRunnerButtonAction.Failed;
							break;
						case CaseRunnerButton.Publish:
                            startTime = DateTime.UtcNow;
							if (MyPublish())
								retValue = CaseRunnerButtonAction.OK;
							else
								retValue = CaseRunnerButtonAction.Failed;
							break;
						default:
							retValue = CaseRunnerButtonAction.Failed;
							break;
                    }
                }
                catch (Exception ex)
                {
                    // An exception from a handler or a step becomes Failed, is shown to the user
                    // and is then handled like any other failure below.
                    retValue = CaseRunnerButtonAction.Failed;
                    DisplayErrorMessage(button.Text, ex);
                }

                // A cancel confirmed while the step ran overrides its result.
                if (UserCanceledTheOperations())
                    return CaseRunnerButtonAction.Stop;

                if (retValue != CaseRunnerButtonAction.OK)
                {
                    string title = DrawingHelper.StripAmpersand(button.Text);
					title = string.Format(CultureInfo.CurrentCulture, Resources.ERR_ActionFailed, title);
                    // A failed Publish only shows its error, and only when ErrorMessage has text;
                    // it never asks whether to stop and never returns Stop from here.
                    if (button.ButtonID == CaseRunnerButton.Publish)
                    {
                        // The user can not stop the publish
                        if (!String.IsNullOrEmpty(ErrorMessage))
                        {
                            MessageBox.Show(this,
                              ErrorMessage,
                              title);
                        }
                    }
                    else
                    {
                        // Other failures ask the user: No returns Stop, and any other answer sets
                        // IgnoreFailedItems, so ValidItem skips the remaining prerequisites and
                        // the request goes on.
                        string theErrorMessage = string.Format(CultureInfo.CurrentCulture, Resources.MSG_WantToStop, ErrorMessage);
                        theErrorMessage = theErrorMessage.Replace("\\r\\n", "\r\n");

                        // When the parent is an AFCaseViewControl, its cancel button is hidden
                        // while the question is open and then set back to the visibility
                        // setBtnCancelVisible reported.
                        AFCaseViewControl afCaseViewControl = this.Parent == null ? null : this.Parent as AFCaseViewControl;
                        bool bCancelButtonVisible = false;
                        if (afCaseViewControl != null)
                        {
                            bCancelButtonVisible = afCaseViewControl.setBtnCancelVisible(false);
                        }
                        
                        DialogResult dr = MessageBox.Show(this,
                          theErrorMessage,
                          title,
                          MessageBoxButtons.YesNo,
                          MessageBoxIcon.Question);

                        if (afCaseViewControl != null)
                        {
                            afCaseViewControl.setBtnCancelVisible(bCancelButtonVisible);
                        }

                        if (dr == DialogResult.No)
                        {
                            // Only the top-level call refreshes the following steps, on this stop
                            // path and on the normal path below.
                            if (!priorAction)
                            {
                                UpdateFollowers(button.Text, false);
                            }
                            return CaseRunnerButtonAction.Stop;
                        }
                        else
                        {
                            IgnoreFailedItems = true;
                        }
                    }
                }

                if (!priorAction)
                {
                    UpdateFollowers(button.Text, false);
                }
                if (retValue == CaseRunnerButtonAction.OK)
                {
                    RemoveFailedItem(button.ButtonID);
                }

                // Stores the button text, ampersand included.
                LastAction = button.Text;
            }
            finally
            {
                // Raised on every exit after the button was found, including Stop from a veto or a
                // cancel, as long as the ID is not Unknown.
                if (button.ButtonID != CaseRunnerButton.Unknown)
                {
                    ButtonClickedEventArgs buttonClickedEventArgs = new ButtonClickedEventArgs(button.ButtonID);
                    OnButtonClicked(buttonClickedEventArgs);
                }
            }

            return retValue;
        }

        private HybridDictionary AlreadyRan
        {
            get
            {
                return mAlreadyRan;
            }
            set
            {
                mAlreadyRan = value;
            }
        }

        private string LastAction
        {
            get
            {
                return mLastAction;
            }
            set
            {
                mLastAction = value;
            }
        }

        private bool IgnoreFailedItems
        {
            get
            {
                return mbIgnoreFailedItems;
            }
            set
            {
                mbIgnoreFailedItems = value;
            }
        }
        /// <summary>
        /// Sets the state the progress bar paints for the step; SetButtonCaseState does the same.
        /// </summary>
        private void UpdateCaseState(CaseRunnerButton ID, CaseStatesEnum state)
        {
            AFCaseButton theButton = FindCaseButton(ID);
            if (theButton != null)
            {
                theButton.CaseState = state;
            }
        }
        /// <summary>
        /// Failure bookkeeping for exceptions: stores a timestamped message as ErrorMessage, paints
        /// the step as failed, moves it from the succeeded set to the failed set and returns the
        /// message for the caller to use as status text. A null message is treated as empty.
        /// </summary>
        private string HandleErrorState(CaseRunnerButton ID, string errorMessage)
        {
            if (errorMessage == null)
                errorMessage = String.Empty;

// DateTime.Now puts local time into the text.
mErrorMessage = string.Format(CultureInfo.CurrentCulture, Resources.MSG_FailedWithColon, DateTime.Now, errorMessage);
            UpdateCaseState(ID, CaseStatesEnum.Failed);
            RemoveCheckedItem(ID);
            AddFailedItem(ID);
            Invalidate();
            return ErrorMessage;
        }
        /// <summary>
        /// A null exception gives an empty message.
        /// </summary>
        private string HandleErrorState(CaseRunnerButton ID, Exception ex)
        {
            string errorMessage = String.Empty;
            if (ex != null)
                errorMessage = ex.Message;
            return HandleErrorState(ID, errorMessage);
        }

        /// <summary>
        /// Logs the step's duration in seconds to the case trace when there is a case, otherwise
        /// through WriteLine. A local start is converted to UTC first so both times share a kind; a
        /// start of 12:00:00.000 UTC and a finish of 12:00:02.500 UTC report 2.5 seconds. An empty
        /// action name logs nothing.
        /// </summary>
        private void ReportElapsedTime(string action, DateTime start, string status)
        {
            if (start.Kind == DateTimeKind.Local)
                start = start.ToUniversalTime();

            TimeSpan elappsedTime = DateTime.UtcNow - start;

            if (String.IsNullOrEmpty(action))
                return;

            String output = String.Empty;
            
            if (String.IsNullOrEmpty(status))
            {
                output = string.Format(CultureInfo.CurrentCulture, Resources.FMT_CaseActionElapsedTime, action, elappsedTime.TotalSeconds);
            }
            else
            {
                output = string.Format(CultureInfo.CurrentCulture, Resources.FMT_CaseActionElapsedTimeWithStatus,
                    action, elappsedTime.TotalSeconds, status);
            }

            if (AFCase != null)
                AFCase.TraceEvent(AFTraceSwitchLevel.Information, output);
            else
                WriteLine(output);
        }

        /// <summary>
        /// Drives AFCase.CollectElements and returns whether it succeeded. A false result records a
        /// failure text that points at the log, ErrorMessage and a failed-set entry; an exception
        /// goes through HandleErrorState. Both recount flags are set first so the element count
        /// shown afterwards is read fresh.
        /// </summary>
        private bool MyCollectElements()
        {
            if (AFCase == null)
                return false;

            bool retValue = false;
            try
            {
                SaveInitializingState(true);

                DoElementsRecount = true;
                DoFullRecount = true;

                DateTime startTime = DateTime.UtcNow;
                if (AFCase.CollectElements() == false)
                {
                    AFTime now = AFTime.Now;
                    CollectElementsStatusMessage = string.Format(CultureInfo.CurrentCulture, Resources.MSG_FailedWithColon, now.LocalTime, Resources.MSG_SeeLogForDetail);
                    ErrorMessage = string.Format(CultureInfo.CurrentCulture, Resources.MSG_ModelAnalysisActionFailed, Resources.LABEL_CollectElements);

                    RemoveCheckedItem(CaseRunnerButton.CollectElements);
                    AddFailedItem(CaseRunnerButton.CollectElements);

                    Invalidate();
                    retValue = false;
                }
                else
                {
                    // On success the status is rebuilt from the case's own times and counts, and
                    // that status is included in the elapsed-time log line.
                    UpdateCollectElements();

                    ReportElapsedTime(Resources.LABEL_CollectElements, startTime, CollectElementsStatusMessage);

                    retValue = true;
                }
            }
            catch (Exception ex)
            {
                CollectElementsStatusMessage = HandleErrorState(CaseRunnerButton.CollectElements, ex);
            }
            finally
            {
                // Paired with SaveInitializingState above, so the state is restored on every path.
                RestoreInitializingState();
            }

            return retValue;
        }

        /// <summary>
        /// Same structure as MyCollectElements around AFCase.CollectTransfers; only DoFullRecount
        /// is set here.
        /// </summary>
        private bool MyCollectTransfers()
        {
            if (AFCase == null)
                return false;

            bool retValue = false;
            try
            {
                SaveInitializingState(true);

                DoFullRecount = true;

                DateTime startTime = DateTime.UtcNow;

                if (AFCase.CollectTransfers() == false)
                {
                    AFTime now = AFTime.Now;
                    CollectTransfersStatusMessage = string.Format(CultureInfo.CurrentCulture, Resources.MSG_FailedWithColon, now.LocalTime, Resources.MSG_SeeLogForDetail);
                    ErrorMessage = string.Format(CultureInfo.CurrentCulture, Resources.MSG_ModelAnalysisActionFailed, Resources.LABEL_CollectTransfers);

                    RemoveCheckedItem(CaseRunnerButton.CollectTransfers);
                    AddFailedItem(CaseRunnerButton.CollectTransfers);

                    Invalidate();
                    retValue = false;
                }
                else
                {
                    UpdateCollectTransfers();

                    ReportElapsedTime(Resources.LABEL_CollectTransfers, startTime, CollectTransfersStatusMessage);

                    retValue = true;
                }
            }
            catch (Exception ex)
            {
                CollectTransfersStatusMessage = HandleErrorState(CaseRunnerButton.CollectTransfers, ex);
            }
            finally
            {
                RestoreInitializingState();
            }

            return retValue;
        }

        /// <summary>
        /// Same structure around AFCase.CollectInputs; both recount flags are set.
        /// </summary>
        private bool MyCollectInputs()
        {
            if (AFCase == null)
                return false;

            bool retValue = false;
            try
            {
                SaveInitializingState(true);

                DoElementsRecount = true;
                DoFullRecount = true;

                DateTime startTime = DateTime.UtcNow;

                if (AFCase.CollectInputs() == false)
                {
                    AFTime now = AFTime.Now;
                    CollectInputsStatusMessage = string.Format(CultureInfo.CurrentCulture, Resources.MSG_FailedWithColon, now.LocalTime, Resources.MSG_SeeLogForDetail);
                    ErrorMessage = string.Format(CultureInfo.CurrentCulture, Resources.MSG_ModelAnalysisActionFailed, Resources.LABEL_CollectInputs);

                    RemoveCheckedItem(CaseRunnerButton.CollectInputs);
                    AddFailedItem(CaseRunnerButton.CollectInputs);

                    Invalidate();
                    retValue = false;
                }
                else
                {
                    UpdateCollectInputs();

                    ReportElapsedTime(Resources.LABEL_CollectInputs, startTime, CollectInputsStatusMessage);

                    retValue = true;
                }
            }
            catch (Exception ex)
            {
                CollectInputsStatusMessage = HandleErrorState(CaseRunnerButton.CollectInputs, ex);
            }
            finally
            {
                RestoreInitializingState();
            }

            return retValue;
        }

        /// <summary>
        /// Same structure around AFCase.Run; no recount flag is set.
        /// </summary>
        private bool MyRun()
        {
            if (AFCase == null)
                return false;

            bool retValue = false;
            try
            {
                SaveInitializingState(true);

                DateTime startTime = DateTime.UtcNow;
                if (AFCase.Run() == false)
                {
                    AFTime now = AFTime.Now;
                    RunStatusMessage = string.Format(CultureInfo.CurrentCulture, Resources.MSG_FailedWithColon, now.LocalTime, Resources.MSG_SeeLogForDetail);
                    ErrorMessage = string.Format(CultureInfo.CurrentCulture, Resources.MSG_ModelAnalysisActionFailed, Resources.LABEL_Run);

                    RemoveCheckedItem(CaseRunnerButton.Run);
                    AddFailedItem(CaseRunnerButton.Run);

                    Invalidate();
                    retValue = false;
                }
                else
                {
                    UpdateRunFields();

                    ReportElapsedTime(Resources.LABEL_Run, startTime, RunStatusMessage);

                    retValue = true;
                }
            }
            catch (Exception ex)
            {
                RunStatusMessage = HandleErrorState(CaseRunnerButton.Run, ex);
            }
            finally
            {
                RestoreInitializingState();
            }

            return retValue;
        }

        /// <summary>
        /// Success means the case reports a non-empty publish time after AFCase.Publish returns. An
        /// exception returns whatever retValue held at that point, without updating the status text
        /// or the failed set.
        /// </summary>
        private bool MyPublish()
        {
            if (AFCase == null)
                return false;

            bool retValue = false;
            try
            {
                SaveInitializingState(true);

                DateTime startTime = DateTime.UtcNow;
                AFCase.Publish();
                
                retValue = (AFCase.PublishTime.IsEmpty == false);
                
                UpdatePublishFields();

                ReportElapsedTime(Resources.LABEL_Publish, startTime, PublishStatusMessage);
                return  retValue;
            }
            catch (Exception)
            {
                return retValue;
            }
            finally
            {
                RestoreInitializingState();
            }

        }

        /// <summary>
        /// Refreshes the status of every step after the named one, since Pending compares their
        /// times with earlier steps. IgnoreFailedItems is forced off so failed followers keep their
        /// failure text, and the last-status gate takes the given value; both are restored
        /// afterwards, and exceptions are swallowed.
        /// </summary>
        private void UpdateFollowers(string name, bool bUpdateLastStatusMessage)
        {
            if (String.IsNullOrEmpty(name))
                return;

            bool oldValue = UpdateLastStatusMessage;
            bool oldIgnoreValue = IgnoreFailedItems;
            try
            {
                IgnoreFailedItems = false;
                UpdateLastStatusMessage = bUpdateLastStatusMessage;

                int index = CaseButtons.FindIndex(name) ;
                if (index >= 0)
                {
                    for (int i = index + 1; i < CaseButtons.Count; i++)
                    {
                        AFCaseButton followerButton = CaseButtons[i];
                        if (followerButton != null)
                        {
                            UpdateFields(followerButton);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                UpdateLastStatusMessage = oldValue;
                IgnoreFailedItems = oldIgnoreValue;
            }
        }

        /// <summary>
        /// Dispatches on the button text, compared ordinally with the resource labels; text
        /// matching no label does nothing.
        /// </summary>
        private void UpdateFields(AFCaseButton button)
        {
            if (button == null)
                return;

            string name = button.Text;
            if (!String.IsNullOrEmpty(name))
            {
                if (String.Equals(name, Resources.LABEL_CollectElements))
                {
                    UpdateCollectElements();
                }
                else if (String.Equals(name, Resources.LABEL_CollectTransfers))
                {
                    UpdateCollectTransfers();
                }
                else if (String.Equals(name, Resources.LABEL_CollectInputs))
                {
                    UpdateCollectInputs();
                }
                else if (String.Equals(name, Resources.LABEL_Run))
                {
                    UpdateRunFields();
                }
                else if (String.Equals(name, Resources.LABEL_Publish))
                {
                    UpdatePublishFields();
                }
            }
        }

        protected bool TheStatusMessageChanged
        {
            get
            {
                return mTheStatusMessageChanged;
            }
            set
            {
                mTheStatusMessageChanged = value;
                if (value)
                    SetPostProcessEvent();
            }
        }
        
        /// <summary>
        /// Rebuilds the status of all five steps in pipeline order, recomputes the marker, repaints
        /// and asks for StatusMessageChanged. An exception silently stops the remaining updates.
        /// </summary>
        private void UpdateFields()
        {
            try
            {
                ErrorMessage = String.Empty;

                UpdateCollectElements();
                UpdateNextID();
                
                UpdateCollectTransfers();
                UpdateNextID();
                
                UpdateCollectInputs();
                UpdateNextID();
                
                UpdateRunFields();
                UpdateNextID();
                
                UpdatePublishFields();
                UpdateNextID();

                Invalidate();
                
                TheStatusMessageChanged = true;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Get/Set the next item to be run.
        /// </summary>
        private int NextID
        {
            get
            {
                return mNextID;
            }
            set
            {
                mNextID = value;
            }
        }

        private void UpdateNextID()
        {
            NextID = GetNextItemID();
        }

        /// <summary>
        /// Returns the index of the first step Pending reports as stale, without the ignore check,
        /// or 0 when none is. Example: elements and transfers have times and inputs have none, so
        /// the result is 2.
        /// </summary>
        private int GetNextItemID()
        {
            int retValue = 0;
            for (int i = 0; i < CaseButtons.Count; i++)
            {
                AFCaseButton button = CaseButtons[i];
                if (button != null)
                {
                    AFTime date = AFTime.MinValue;
                    if (Pending(button, ref date, false, i) == true)
                    {
                        retValue = i;
                        break;
                    }
                }
            }

            return retValue;
        }

        private void SetButtonCaseState(CaseRunnerButton ID, CaseStatesEnum state)
        {
            AFCaseButton theButton = FindCaseButton(ID);
            if (theButton != null)
            {
                theButton.CaseState = state;
            }
        }
        /// <summary>
        /// Leaves a failed step's text alone; otherwise writes either the completion time with the
        /// element count, or Pending, and keeps the succeeded set and the button state in line with
        /// it.
        /// </summary>
        private void UpdateCollectElements()
        {
            if (AFCase == null)
                return;

            if (ContainsFailedItem(CaseRunnerButton.CollectElements))
                return;

            AFTime collectElementsTime = AFTime.MinValue;
            if (!Pending(CaseRunnerButton.CollectElements, ref collectElementsTime, true))
            {
                // ElementCount returns the cached count unless a collect step asked for a recount.
                int elementsCount = ElementCount();

                string time = string.Format(CultureInfo.CurrentCulture, Resources.MSG_CompleteWithColon, collectElementsTime.LocalTime);

                string elementsCollected = string.Format(CultureInfo.CurrentCulture, Resources.MSG_ElementsCollected, elementsCount);
                CollectElementsStatusMessage = string.Format(CultureInfo.CurrentCulture, NonTranslatable.MSG_FormatElementsCollected, time, elementsCollected);
                AddCheckedItem(CaseRunnerButton.CollectElements);
                SetButtonCaseState(CaseRunnerButton.CollectElements, CaseStatesEnum.Succeeded);
            }
            else
            {
                CollectElementsStatusMessage = string.Format(CultureInfo.CurrentCulture, NonTranslatable.MSG_FormatWithPeriod, Resources.MSG_Pending);

                RemoveCheckedItem(CaseRunnerButton.CollectElements);
                SetButtonCaseState(CaseRunnerButton.CollectElements, CaseStatesEnum.NotRun);
            }
        }

        private void UpdateCollectTransfers()
        {
            if (AFCase == null)
                return;

            if (ContainsFailedItem(CaseRunnerButton.CollectTransfers))
                return;

            AFTime collectTransfersTime = AFTime.MinValue;
            if (!Pending(CaseRunnerButton.CollectTransfers, ref collectTransfersTime, true))
            {
                int transfersCount = TransferCount();

                string time = string.Format(CultureInfo.CurrentCulture, Resources.MSG_CompleteWithColon, collectTransfersTime.LocalTime);

                string transferCollected = string.Format(CultureInfo.CurrentCulture, Resources.MSG_TransfersCollected, transfersCount);
                CollectTransfersStatusMessage = string.Format(CultureInfo.CurrentCulture, NonTranslatable.MSG_FormatElementsCollected, time, transferCollected);

                AddCheckedItem(CaseRunnerButton.CollectTransfers);
                SetButtonCaseState(CaseRunnerButton.CollectTransfers, CaseStatesEnum.Succeeded);
            }
            else
            {
                CollectTransfersStatusMessage = string.Format(CultureInfo.CurrentCulture, NonTranslatable.MSG_FormatWithPeriod, Resources.MSG_Pending);

                RemoveCheckedItem(CaseRunnerButton.CollectTransfers);
                SetButtonCaseState(CaseRunnerButton.CollectTransfers, CaseStatesEnum.NotRun);
            }
        }

        /// <summary>
        /// Unlike the other collect steps, the input count is shown whether the step is pending or
        /// complete; the bad-status part is added only when at least one input has bad status.
        /// </summary>
        private void UpdateCollectInputs()
        {
            if (AFCase == null)
                return;

            if (ContainsFailedItem(CaseRunnerButton.CollectInputs))
                return;

            AFTime collectInputsTime = AFTime.MinValue;
            string time = String.Empty;
            if (!Pending(CaseRunnerButton.CollectInputs, ref collectInputsTime, true))
            {
                time = string.Format(CultureInfo.CurrentCulture, Resources.MSG_CompleteWithColon, collectInputsTime.LocalTime);
                AddCheckedItem(CaseRunnerButton.CollectInputs);
                SetButtonCaseState(CaseRunnerButton.CollectInputs, CaseStatesEnum.Succeeded);
            }
            else
            {
                time = Resources.MSG_Pending;
                RemoveCheckedItem(CaseRunnerButton.CollectInputs);
                SetButtonCaseState(CaseRunnerButton.CollectInputs, CaseStatesEnum.NotRun);
            }

            int badInputStatusCount = 0;
            int iInputCount = InputCount(ref badInputStatusCount);

            string inputsCollected = string.Format(CultureInfo.CurrentCulture, Resources.MSG_InputsCollected, iInputCount);
            if (badInputStatusCount <= 0)
            {
                CollectInputsStatusMessage = string.Format(CultureInfo.CurrentCulture, NonTranslatable.MSG_FormatElementsCollected, time,  inputsCollected);
            }
            else
            {
                string badStatus = string.Format(CultureInfo.CurrentCulture, Resources.MSG_BadStatus, badInputStatusCount);
                CollectInputsStatusMessage = string.Format(CultureInfo.CurrentCulture, NonTranslatable.MSG_FormatCollectInputsBadStatus, time, inputsCollected, badStatus);

            }
        }

        /// <summary>
        /// The output count and any bad-status suffix are shown only when Run is not pending.
        /// </summary>
        private void UpdateRunFields()
        {
            if (AFCase == null)
                return;

            if (ContainsFailedItem(CaseRunnerButton.Run))
                return;

            AFTime runTime = AFTime.MinValue;
            if (!Pending(CaseRunnerButton.Run, ref runTime, true))
            {
                int badOutputStatusCount = 0;
                int iOutputCount = OutputCount( ref badOutputStatusCount);

				string outputCount = string.Format(CultureInfo.CurrentCulture, Resources.MSG_OutputsGenerated, iOutputCount);
				string time2 = string.Format(CultureInfo.CurrentCulture, Resources.MSG_CompleteWithColon, runTime.LocalTime);
                if (badOutputStatusCount <= 0)
                {
                    RunStatusMessage = string.Format(CultureInfo.CurrentCulture, NonTranslatable.MSG_FormatElementsCollected, time2, outputCount);
                }
                else
                {
					string badStatus = string.Format(CultureInfo.CurrentCulture, Resources.MSG_BadStatus, badOutputStatusCount);
                    RunStatusMessage = string.Format(CultureInfo.CurrentCulture, NonTranslatable.MSG_FormatCollectInputsBadStatus, time2, outputCount, badStatus);
                }

                AddCheckedItem(CaseRunnerButton.Run);
                SetButtonCaseState(CaseRunnerButton.Run, CaseStatesEnum.Succeeded);
            }
            else
            {
                RunStatusMessage = string.Format(CultureInfo.CurrentCulture, NonTranslatable.MSG_FormatWithPeriod, Resources.MSG_Pending);
                RemoveCheckedItem(CaseRunnerButton.Run);
                SetButtonCaseState(CaseRunnerButton.Run, CaseStatesEnum.NotRun);
            }
            
        }

        /// <summary>
        /// Guarded by the analysis rather than the case; a pending publish that happened before
        /// shows the earlier publish time instead of plain Pending.
        /// </summary>
        private void UpdatePublishFields()
        {
            if (AFAnalysis == null)
                return;

            if (ContainsFailedItem(CaseRunnerButton.Publish))
                return;

            AFTime publishTime = AFTime.MinValue;
            if (!Pending(CaseRunnerButton.Publish, ref publishTime, true))
            {
                string time = string.Format(CultureInfo.CurrentCulture, Resources.MSG_CompleteWithColon, publishTime.LocalTime);
                PublishStatusMessage = string.Format(CultureInfo.CurrentCulture, NonTranslatable.MSG_FormatWithPeriod, time);
                AddCheckedItem(CaseRunnerButton.Publish);
                SetButtonCaseState(CaseRunnerButton.Publish, CaseStatesEnum.Succeeded);
            }
            else
            {
                // When Pending returns true because an earlier step is newer, date still holds the
                // publish time; it is empty when the case has never published.
                if (!publishTime.IsEmpty)
                {
                    PublishStatusMessage = string.Format(CultureInfo.CurrentCulture, Resources.MSG_PendingPreviouslyPublished, publishTime.LocalTime.ToString());
                    RemoveCheckedItem(CaseRunnerButton.Publish);
                    SetButtonCaseState(CaseRunnerButton.Publish, CaseStatesEnum.NotRun);
                }
                else
                {
                    PublishStatusMessage = string.Format(CultureInfo.CurrentCulture, NonTranslatable.MSG_FormatWithPeriod, Resources.MSG_Pending);
                    RemoveCheckedItem(CaseRunnerButton.Publish);
                    SetButtonCaseState(CaseRunnerButton.Publish, CaseStatesEnum.NotRun);
                }
            }
        }

		/// <summary>
		/// Looks up the button and its position, then defers to the overload below; an unknown ID
		/// gives a null button and so false.
		/// </summary>
		private bool Pending(CaseRunnerButton ID, ref AFTime date, bool bCheckIgnoreState)
		{
			int index = 0;
			AFCaseButton button = FindCaseButton(ID, ref index);

			return Pending(button, ref date, bCheckIgnoreState, index);
		}

		/// <summary>
		/// Decides whether a step needs to run. Not pending: a null button, empty text, ShiftOn, or
		/// IgnoreFailedItems when bCheckIgnoreState is set. Pending: the step has no time yet, or a
		/// checked earlier step has no time or a later time. Example: inputs collected at 10:00 and
		/// transfers, checked, at 10:05 make inputs pending. Unchecked earlier steps are ignored,
		/// and exceptions count as not pending.
		/// </summary>
		private bool Pending(AFCaseButton button, ref AFTime date, bool bCheckIgnoreState, int index)
		{
			if (button == null)
				return false;

			// Reset before the later early returns so the caller sees MinValue on them.
			date = AFTime.MinValue;

			string name = button.Text;

			if (String.IsNullOrEmpty(name))
				return false;

			if (ShiftOn || (bCheckIgnoreState == true && IgnoreFailedItems == true))
				return false;

			try
			{
				date = GetDate(name);
				if (date.IsEmpty)
					return true;

				// Check all previous one's to see if any of them need to be executed. If there was a
				//  date, we want to compare that date to our earlier dates to see if we need to
				//  execute those first.
				for (int i = 0; i < index; i++)
				{
					AFCaseButton buttonOtherPreviousAdded = CaseButtons[i];
					if (buttonOtherPreviousAdded != null && buttonOtherPreviousAdded.Checked)
					{
						AFTime previousDate = GetDate(buttonOtherPreviousAdded.Text);

						// Check to see if the other's date is valid and it is newer, so we need to run
						//  other's first before re-running this one.
						if ((previousDate.IsEmpty == false && previousDate > date) ||
							(previousDate.IsEmpty == true))
						{
							return true;
						}
					}
				}
			}
			catch (Exception)
			{
			}

            return false;
        }

        private bool DoElementsRecount
        {
            get
            {
                return mDoElementsRecount;
            }
            set
            {
                mDoElementsRecount = value;
            }
        }

        private bool DoFullRecount
        {
            get
            {
                return mDoFullRecount;
            }
            set
            {
                mDoFullRecount = value;
            }
        }
        
        private int ElementsCount
        {
            get
            {
                return mElementsCount;
            }
            set
            {
                mElementsCount = value;
            }
        }

        private int TransfersCount
        {
            get
            {
                return mTransfersCount;
            }
            set
            {
                mTransfersCount = value;
            }
        }

        /// <summary>
        /// Returns the cached element count unless DoElementsRecount is set; a recount updates both
        /// counts but clears only that flag.
        /// </summary>
        private int ElementCount()
        {
            if (AFCase == null)
                return 0;
            
            if (DoElementsRecount == false)
                return ElementsCount;

            UpdateCounts();

            DoElementsRecount = false;

            return ElementsCount;
        }

        /// <summary>
        /// Recounts while either flag is set and clears only DoFullRecount, so a following
        /// ElementCount may count again.
        /// </summary>
        private int TransferCount()
        {
            if (AFCase == null)
                return 0;
            
            if (DoFullRecount == false && DoElementsRecount == false)
                return TransfersCount;

            UpdateCounts();

            DoFullRecount = false;

            return TransfersCount;
        }

        /// <summary>
        /// One pass over the case elements counts valid elements and transfers; other identities
        /// are skipped, and an exception leaves the partial counts in place.
        /// </summary>
        private void UpdateCounts()
        {
            ElementsCount = 0;
            TransfersCount = 0;

            try
            {
                foreach (AFBaseElement element in AFCase.Elements)
                {
                    if (AFValid(element))
                    {
                        // We find invalid ones, so don't count those.
                        if (element.Identity == AFIdentity.Element)
                        {
                            ElementsCount++;
                        }
                        else if (element.Identity == AFIdentity.Transfer)
                        {
                            TransfersCount++;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// True when the case collected elements before the model version was last modified; false
        /// without a case, model or version, or on error.
        /// </summary>
        private bool IsCollectElementsOlderThanModel()
        {
            if (AFCase == null)
                return false;

            try
            {
                AFModel afModel = GetModel();
                if (afModel != null && afModel.Version != null)
                {
                    AFTime modifyTime = afModel.Version.ModifyDate;
                    return AFCase.CollectElementsTime < modifyTime;
                }
            }
            catch (Exception)
            {
            }

            return false;
        }
        
        /// <summary>
        /// Maps a button label to the matching case timestamp; a null case, an unknown label or a
        /// read error gives AFTime.MinValue.
        /// </summary>
        private AFTime GetDate(string name)
        {
            AFTime theDate = AFTime.MinValue;

            if (AFCase == null)
                return theDate;
            
            if (!String.IsNullOrEmpty(name))
            {
                try
                {
                    if (String.Equals(name, Resources.LABEL_CollectElements))
                    {
                        theDate = AFCase.CollectElementsTime;
                    }
                    else if (String.Equals(name, Resources.LABEL_CollectTransfers))
                    {
                        theDate = AFCase.CollectTransfersTime;
                    }
                    else if (String.Equals(name, Resources.LABEL_CollectInputs))
                    {
                        theDate = AFCase.CollectInputsTime;
                    }
                    else if (String.Equals(name, Resources.LABEL_Run))
                    {
                        theDate = AFCase.RunTime;
                    }
                    else if (String.Equals(name, Resources.LABEL_Publish))
                    {
                        theDate = AFCase.PublishTime;
                    }
                }
                catch (Exception)
                {
                }
            }
            return theDate;
        }

        /// <summary>
        /// Null when there is no analysis or its target is not an AFModel.
        /// </summary>
        private AFModel GetModel()
        {
            AFModel afModel = null;
            if (AFAnalysis != null)
            {
                afModel = AFAnalysis.Target as AFModel;
            }
            return afModel;
        }
         
        /// <summary>
        /// True when any result is not an output; errors count as false. HasOutputs below mirrors
        /// it for outputs.
        /// </summary>
        private bool HasInputs()
        {
            if (AFCase == null)
                return false;

            try
            {
                AFResults results = AFCase.Results;
                if (results != null && results.Count > 0)
                {
                    foreach (AFResult result in results)
                    {
                        if (result != null && result.IsOutput == false)
                        {
                            return true;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            return false;
        }
 
        private bool HasOutputs()
        {
            if (AFCase == null)
                return false;

            try
            {
                AFResults results = AFCase.Results;
                if (results != null && results.Count > 0)
                {
                    foreach (AFResult result in results)
                    {
                        if (result != null && result.IsOutput == true)
                        {
                            return true;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            return false;
        }
 
        /// <summary>
        /// Asks once for the adjustment comment and then clears every result's adjustments with it;
        /// cancelling that prompt clears nothing, and errors are shown to the user.
        /// </summary>
        private void ClearAllAdjustments()
        {
            if (AFCase == null)
                return;

            try
            {
                AFResults results = AFCase.Results;
                if (results != null && results.Count > 0)
                {
                    string creator = String.Empty;
                    string comment = String.Empty;
                    if (GetAdjustmentComment(results.Database, ref creator, ref comment))
                    {
                        foreach (AFResult result in results)
                        {
                            result.Adjustments.Clear(creator, comment);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                DisplayErrorMessage(ex);
            }
        }
 
        /// <summary>
        /// Reads both numbers from the case results; with a null case or no results they stay 0,
        /// and after an error they keep whatever was read before it.
        /// </summary>
        private int InputCount(ref int badStatusCount)
        {
            int iInputCount = 0;
            badStatusCount = 0;

            if (AFCase == null)
                return iInputCount;

            try
            {
                AFResults results = AFCase.Results;
                if (results != null)
                {
                    iInputCount = results.CountInputs;
                    badStatusCount = results.CountInputsBad;
                }
            }
            catch (Exception)
            {
            }

            return iInputCount;
        }
 
        private int OutputCount(ref int badStatusCount)
        {
            int iOutputCount = 0;
            badStatusCount = 0;
            if (AFCase == null)
                return iOutputCount;

            try
            {
                AFResults results = AFCase.Results;
                if (results != null)
                {
                    iOutputCount = results.CountOutputs;
                    badStatusCount = results.CountOutputsBad;
                }
            }
            catch (Exception)
            {
            }

            return iOutputCount;
        }
 
        /// <summary>
        /// True when the case lists at least one adjustment; errors count as false.
        /// </summary>
        private bool HasAdjustments()
        {
            if (AFCase == null)
                return false;

            bool retValue = false;
            try
            {
                AFCollectionList<AFAdjustment> adjustments = AFCase.GetAdjustments();
                if (adjustments != null && adjustments.Count > 0)
                    retValue = true;
            }
            catch (Exception)
            {
            }
            return retValue;
        }
 
        /// <summary>
        /// True when any valid output result is adjusted. With bRebuildList the list is cleared and
        /// refilled with every adjusted output for ClearOutputAdjustments; without it the scan
        /// stops at the first hit and the list is left as it was.
        /// </summary>
        private bool HasOutputAdjustments(bool bRebuildList)
        {
            if (AFCase == null)
                return false;

            if (bRebuildList == true)
            {
                AdjustmentResults.Clear();
            }

            bool retValue = false;
            try
            {
                AFResults results = AFCase.Results;
                if (results != null && results.Count > 0)
                {
                    foreach (AFResult result in results)
                    {
                        if (AFValid(result))
                        {
                            if (result.IsOutput && result.IsAdjusted)
                            {
                                retValue = true;
                                if (bRebuildList == false)
                                    break;
                                AdjustmentResults.Add(result);
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            return retValue;
        }
 
        /// <summary>
        /// Clears adjustments only on the results gathered by the last HasOutputAdjustments(true),
        /// checking each is still valid and adjusted; the comment prompt appears only when that
        /// list is not empty, and errors during clearing are swallowed.
        /// </summary>
        private void ClearOutputAdjustments()
        {
            if (AFCase == null)
                return;

            if (AdjustmentResults.Count > 0)
            {
                string creator = String.Empty;
                string comment = String.Empty;
                AFDatabase database = AFCase.Database;
                if (GetAdjustmentComment(database, ref creator, ref comment))
                {
                    try
                    {
                        for (int i = 0; i < AdjustmentResults.Count; i++)
                        {
                            AFResult result = AdjustmentResults[i] as AFResult;
                            if (AFValid(result) && result.IsAdjusted)
                            {
                                AFAttribute attribute = result.Attribute;
                                if (attribute != null)
                                {
                                    ClearAdjustment(AFCase, attribute, creator, comment);
                                }
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }
 
        /// <summary>
        /// Finds the case result for the attribute and clears its adjustments; returns whether such
        /// a result existed.
        /// </summary>
        private bool ClearAdjustment(AFCase afCase, AFAttribute attribute, string creator, string comment)
        {
            bool bFound = false;
            if (afCase != null && attribute != null)
            {
                AFResults results = afCase.Results;
                if (results != null)
                {
                    AFResult result = results[attribute];
                    if (result != null)
                    {
                        result.Adjustments.Clear(creator, comment);
                        bFound = true;
                    }
                }
            }
            return bFound;
        }
 
        /// <summary>
        /// Shows the adjustment dialog with its choices disabled, titled with the current Windows
        /// account name, and returns true only on OK, with that account as creator and the entered
        /// comment. A null database returns false without a dialog.
        /// </summary>
        private bool GetAdjustmentComment(AFDatabase database, ref string creator, ref string comment)
        {
            creator = String.Empty;
            comment = String.Empty;
            
            bool retValue = false;

            CreateAdjustmentDialog dlg = null;
            try
            {
                if (database != null)
                {
                    string user = String.Empty;

                    System.Security.Principal.WindowsIdentity wi = System.Security.Principal.WindowsIdentity.GetCurrent();
                    if (wi != null)
                    {
                        user = wi.Name;
                    }

                    string text = string.Format(CultureInfo.CurrentCulture, Resources.TITLE_CommentUser, user);
                    dlg = new CreateAdjustmentDialog();
                    dlg.Text = text;
                    dlg.DisableChoices = true;
                    retValue = (DialogResult.OK == dlg.ShowDialog(this));
                    if (retValue == true)
                    {
                        creator = user;
                        comment = dlg.Comment;
                    }
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                if(dlg != null)
                {
                    dlg.Dispose();
                    dlg = null;
                }
            }

            return retValue;
        }

        private ArrayList AdjustmentResults
        {
            get
            {
                return mAdjustmentResults;
            }
            set
            {
                mAdjustmentResults = value;
            }
        }

        /// <summary>
        /// Asks whether to reset results before collecting inputs. Yes optionally clears all
        /// adjustments and resets the case; with the do-not-ask box, Yes stores Results as Always
        /// and Adjustments as Always or Never from the check box, and No stores Results as Never,
        /// each saved to the registry. The result stays Cancel until the dialog closes, and
        /// exceptions are swallowed.
        /// </summary>
        private DialogResult DoNotAskAgainDlgInputs(ref DateTime startTime)
        {
            DialogResult result = DialogResult.Cancel;

            DoNotAskAgainDialog dlg = null;
            try
            {
                dlg = new DoNotAskAgainDialog();

                // The adjustment box starts ticked when Adjustments is Always and can be changed
                // only when the case has adjustments and that setting is not Always.
                bool hasAdjustments = HasAdjustments();
                dlg.AdjustmentChecked = (Adjustments == CaseRunnerAskChoice.Always);
                dlg.AdjustmentCheckBoxEnabled = (hasAdjustments && 
                    Adjustments != CaseRunnerAskChoice.Always);
                dlg.AdjustmentCheckBoxText = Resources.MSG_ResetAdjustments;
                dlg.Text = Resources.MSG_CollectInputs;
                
                int badStatusInputCount = 0;
                int iInputCount = InputCount(ref badStatusInputCount);
                int badStatusOutputCount = 0;
                int iOutputCount = OutputCount(ref badStatusOutputCount);

                // The number shown is inputs plus outputs, so 12 inputs and 3 outputs show 15.
                string format = string.Format(CultureInfo.CurrentCulture, Resources.MSG_ResetInputs, iInputCount + iOutputCount);
                format = format.Replace("\\r\\n", "\r\n");

                dlg.SetMessage(format);

                result = dlg.ShowDialog(this);

                startTime = DateTime.UtcNow;
                if (result == DialogResult.Yes)
                {
                    if (hasAdjustments && dlg.AdjustmentChecked)
                    {
                        ClearAllAdjustments();
                    }
                    AFCase.Reset(true, true);

                    if (dlg.DoNotAskMeAgain)
                    {
                        Results = CaseRunnerAskChoice.Always;

                        // Not doing any adjustments means adjustments are allowed
                        Adjustments = (dlg.AdjustmentChecked == true) ? CaseRunnerAskChoice.Always : CaseRunnerAskChoice.Never;

                        SaveRegistrySettings();
                    }
                }
                else if (result == DialogResult.No)
                {
                    if (dlg.DoNotAskMeAgain)
                    {
                        Results = CaseRunnerAskChoice.Never;
                        SaveRegistrySettings();
                    }
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                if(dlg != null)
                {
                    dlg.Dispose();
                    dlg = null;
                }
            }

            return result;
        }

        /// <summary>
        /// Same dialog for Run: the box covers output adjustments, which are cleared from the
        /// rebuilt list, and remembered answers go to Outputs and OutputAdjustments.
        /// </summary>
        private DialogResult DoNotAskAgainDlgOutputs(ref DateTime startTime)
        {
            DialogResult result = DialogResult.Cancel;

            DoNotAskAgainDialog dlg = null;
            try
            {
                dlg = new DoNotAskAgainDialog();
                
                bool hasAdjustments = HasOutputAdjustments(true);
                dlg.AdjustmentChecked = (OutputAdjustments == CaseRunnerAskChoice.Always);
                dlg.AdjustmentCheckBoxEnabled = (hasAdjustments && 
                    OutputAdjustments != CaseRunnerAskChoice.Always);
                dlg.AdjustmentCheckBoxText = Resources.MSG_ResetOutputAdjustments;
                dlg.Text = Resources.MSG_Run;

                int badStatusInputCount = 0;
                int iInputCount = InputCount(ref badStatusInputCount);
                int badStatusOutputCount = 0;
                int iOutputCount = OutputCount(ref badStatusOutputCount);

                string format = string.Format(CultureInfo.CurrentCulture, Resources.MSG_ResetInputs, iInputCount + iOutputCount);
                format = format.Replace("\\r\\n", "\r\n");

                dlg.SetMessage(format);

                result = dlg.ShowDialog(this);

                startTime = DateTime.UtcNow;
                if (result == DialogResult.Yes)
                {
                    if (hasAdjustments && dlg.AdjustmentChecked)
                    {
                        ClearOutputAdjustments();
                    }
                    AFCase.Reset(false, true);

                    if (dlg.DoNotAskMeAgain)
                    {
                        Outputs = CaseRunnerAskChoice.Always;
                        // Not doing any adjustments means adjustments are allowed
                        OutputAdjustments = (dlg.AdjustmentChecked == true) ? CaseRunnerAskChoice.Always : CaseRunnerAskChoice.Never;
                        SaveRegistrySettings();
                    }
                }
                else if (result == DialogResult.No)
                {
                    if (dlg.DoNotAskMeAgain)
                    {
                        Outputs = CaseRunnerAskChoice.Never;
                        SaveRegistrySettings();
                    }
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                if(dlg != null)
                {
                    dlg.Dispose();
                    dlg = null;
                }
            }

            return result;
        }

        #region CheckedItems
        /// <summary>
        /// The indexer adds the key or keeps it, so repeats are harmless; the return value is
        /// always false.
        /// </summary>
        private bool AddCheckedItem(CaseRunnerButton ID)
        {
            bool retValue = false;
            SucceededList[ID] = (Object)null;
            return retValue;
        }

        /// <summary>
        /// Returns whether the step had been recorded as succeeded.
        /// </summary>
        private bool RemoveCheckedItem(CaseRunnerButton ID)
        {
            bool retValue = false;
            if (SucceededList.Contains(ID))
            {
                SucceededList.Remove(ID);
                retValue = true;
            }
            return retValue;
        }
        #endregion CheckedItems

        #region CheckFailedItems

        private HybridDictionary FailedActions
        {
            get
            {
                return mFailedActions;
            }
            set
            {
                mFailedActions = value;
            }
        }

        /// <summary>
        /// Reports no failures at all while IgnoreFailedItems is set.
        /// </summary>
        private bool ContainsFailedItem(CaseRunnerButton ID)
        {
            if (IgnoreFailedItems)
                return false;

            return FailedActions.Contains(ID);
        }

        private void AddFailedItem(CaseRunnerButton ID)
        {
            FailedActions[ID] = (Object)null;
        }

        private bool RemoveFailedItem(CaseRunnerButton ID)
        {
            bool retValue = false;
            if (FailedActions.Contains(ID))
            {
                FailedActions.Remove(ID);
                retValue = true;
            }
            return retValue;
        }

        private string ErrorMessage
        {
            get
            {
                return mErrorMessage;
            }
            set
            {
                mErrorMessage = value;
            }
        }

        private HybridDictionary SucceededList
        {
            get
            {
                return mSucceededList;
            }
            set
            {
                mSucceededList = value;
            }
        }

        #endregion CheckFailedItems

        /// <summary>
        /// Only on the first layout are registry settings read and applied to the check boxes and
        /// the control's size; the flag keeps later layouts from reading them again.
        /// </summary>
        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);

            if (!mbLayoutComplete)
            {
                RetrieveRegistrySettings();
                UpdateCaseRunnerConfig(CaseRunnerConfig, false);
                mbLayoutComplete = true;
            }
        }

        /// <summary>
        /// Built from the base class's BaseRegistryString and RegistryLocation on every read.
        /// </summary>
        private string RegistryKey
        {
            get
            {
                return UserSettings.RegistryKey(BaseRegistryString, mRegistryLocation);
            }
        }

        private bool OnCheckBox
        {
            get
            {
                return mbOnCheckBox;
            }
            set
            {
                mbOnCheckBox = value;
            }
        }

        #region Registry

        /// <summary>
        /// Each current value is passed as the default, so settings missing from the registry keep
        /// what the control already has; stored integers are cast to CaseRunnerAskChoice as they
        /// are.
        /// </summary>
        private void RetrieveRegistrySettings()
        {
            string registryKey = RegistryKey;

            ClearLogOnCaseAction = UserSettings.GetBool(registryKey, ksClearLog, ClearLogOnCaseAction);
            CaseRunnerConfig.ShowRunAsNeededCheckBoxes = UserSettings.GetBool(registryKey, ksShowRunAsNeededCheckBoxes, CaseRunnerConfig.ShowRunAsNeededCheckBoxes);
            CaseRunnerConfig.HorizontalLayout = UserSettings.GetBool(registryKey, ksHorizontalLayout, CaseRunnerConfig.HorizontalLayout);
            CaseRunnerConfig.ShowText = UserSettings.GetBool(registryKey, ksShowText, CaseRunnerConfig.ShowText);

            CollectElementsRunAsNeeded = UserSettings.GetBool(registryKey, ksCollectElementsRunAsNeeded, CollectElementsRunAsNeeded);
            CollectTransfersRunAsNeeded = UserSettings.GetBool(registryKey, ksCollectTransfersRunAsNeeded, CollectTransfersRunAsNeeded);
            CollectInputsRunAsNeeded = UserSettings.GetBool(registryKey, ksCollectInputsRunAsNeeded, CollectInputsRunAsNeeded);
            RunRunAsNeeded = UserSettings.GetBool(registryKey, ksRunRunAsNeeded, RunRunAsNeeded);

            Results = (CaseRunnerAskChoice)UserSettings.GetInt(registryKey, ksResults, (int)Results);
            Adjustments = (CaseRunnerAskChoice)UserSettings.GetInt(registryKey, ksAdjustments, (int)Adjustments);
            Outputs = (CaseRunnerAskChoice)UserSettings.GetInt(registryKey, ksOutputs, (int)Outputs);
            OutputAdjustments = (CaseRunnerAskChoice)UserSettings.GetInt(registryKey, ksOutputAdjustments, (int)OutputAdjustments);
        }

        /// <summary>
        /// Save the Checked off, so you do them next time.
        /// </summary>
        internal void SaveCheck(CaseRunnerButton caseButtonType, bool bChecked)
        {
            // Stores one run-as-needed check box at once; any other button, Publish included,
            // stores nothing.
            string registryKey = RegistryKey;

            switch (caseButtonType)
            {
                case CaseRunnerButton.CollectElements:
                    CollectElementsRunAsNeeded = bChecked;
                    UserSettings.SaveBool(registryKey, ksCollectElementsRunAsNeeded, bChecked);
                    break;
                case CaseRunnerButton.CollectTransfers:
                    CollectTransfersRunAsNeeded = bChecked;
                    UserSettings.SaveBool(registryKey, ksCollectTransfersRunAsNeeded, bChecked);
                    break;
                case CaseRunnerButton.CollectInputs:
                    CollectInputsRunAsNeeded = bChecked;
                    UserSettings.SaveBool(registryKey, ksCollectInputsRunAsNeeded, bChecked);
                    break;
                case CaseRunnerButton.Run:
                    RunRunAsNeeded = bChecked;
                    UserSettings.SaveBool(registryKey, ksRunRunAsNeeded, bChecked);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Writes every setting back, the four ask choices as integers.
        /// </summary>
        private void SaveRegistrySettings()
        {
            string registryKey = RegistryKey;

            UserSettings.SaveBool(registryKey, ksClearLog, ClearLogOnCaseAction);
            UserSettings.SaveBool(registryKey, ksShowRunAsNeededCheckBoxes, CaseRunnerConfig.ShowRunAsNeededCheckBoxes);
            UserSettings.SaveBool(registryKey, ksHorizontalLayout, CaseRunnerConfig.HorizontalLayout);
            UserSettings.SaveBool(registryKey, ksShowText, CaseRunnerConfig.ShowText);

            UserSettings.SaveBool(registryKey, ksCollectElementsRunAsNeeded, CollectElementsRunAsNeeded);
            UserSettings.SaveBool(registryKey, ksCollectTransfersRunAsNeeded, CollectTransfersRunAsNeeded);
            UserSettings.SaveBool(registryKey, ksCollectInputsRunAsNeeded, CollectInputsRunAsNeeded);
            UserSettings.SaveBool(registryKey, ksRunRunAsNeeded, RunRunAsNeeded);

            UserSettings.SaveInt(registryKey, ksResults, (int)Results);
            UserSettings.SaveInt(registryKey, ksAdjustments, (int)Adjustments);
            UserSettings.SaveInt(registryKey, ksOutputs, (int)Outputs);
            UserSettings.SaveInt(registryKey, ksOutputAdjustments, (int)OutputAdjustments);
        }

        /// <summary>
        /// These properties read and write whichever CaseRunnerConfig is current, so replacing that
        /// object in UpdateCaseRunnerConfig changes what they return.
        /// </summary>
        private CaseRunnerAskChoice Results
        {
            get { return CaseRunnerConfig.Results; }
            set { CaseRunnerConfig.Results = value; }
        }

        private CaseRunnerAskChoice Adjustments
        {
            get { return CaseRunnerConfig.Adjustments; }
            set { CaseRunnerConfig.Adjustments = value; }
        }

        private CaseRunnerAskChoice Outputs
        {
            get { return CaseRunnerConfig.Outputs; }
            set { CaseRunnerConfig.Outputs = value; }
        }

        private CaseRunnerAskChoice OutputAdjustments
        {
            get { return CaseRunnerConfig.OutputAdjustments; }
            set { CaseRunnerConfig.OutputAdjustments = value; }
        }

        private bool RunRunAsNeeded
        {
            get { return CaseRunnerConfig.RunRunAsNeeded; }
            set { CaseRunnerConfig.RunRunAsNeeded = value; }
        }

        private bool CollectInputsRunAsNeeded
        {
            get { return CaseRunnerConfig.CollectInputsRunAsNeeded; }
            set { CaseRunnerConfig.CollectInputsRunAsNeeded = value; }
        }

        private bool CollectTransfersRunAsNeeded
        {
            get { return CaseRunnerConfig.CollectTransfersRunAsNeeded; }
            set { CaseRunnerConfig.CollectTransfersRunAsNeeded = value; }
        }

        private bool CollectElementsRunAsNeeded
        {
            get { return CaseRunnerConfig.CollectElementsRunAsNeeded; }
            set { CaseRunnerConfig.CollectElementsRunAsNeeded = value; }
        }

        private bool ClearLogOnCaseAction
        {
            get { return CaseRunnerConfig.ClearLogOnCaseAction; }
            set { CaseRunnerConfig.ClearLogOnCaseAction = value; }
        }

        #endregion Registry

        private CaseRunnerConfig CaseRunnerConfig
        {
            get { return mCaseRunnerConfig; }
            set { mCaseRunnerConfig = value; }
        }

        private bool UpdateLastStatusMessage
        {
            get
            {
                return mUpdateLastStatusMessage;
            }
            set
            {
                mUpdateLastStatusMessage = value;
            }
        }

        private string LastStatusMessage
        {
            get
            {
                return mLastStatusMessage;
            }
            set
            {
                // Writes are ignored while UpdateLastStatusMessage is false.
                if (UpdateLastStatusMessage)
                {
                    mLastStatusMessage = value;
                }
            }
        }

        /// <summary>
        /// Joins the non-empty step messages in pipeline order, one per line; the tool tip and the
        /// copy menu item use it.
        /// </summary>
        public string StatusMessage
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                if (!Empty(CollectElementsStatusMessage))
                {
                    if (sb.Length > 0)
                        sb.AppendLine();
                    sb.Append(CollectElementsStatusMessage);
                }
                if (!Empty(CollectTransfersStatusMessage))
                {
                    if (sb.Length > 0)
                        sb.AppendLine();
                    sb.Append(CollectTransfersStatusMessage);
                }
                if (!Empty(CollectInputsStatusMessage))
                {
                    if (sb.Length > 0)
                        sb.AppendLine();
                    sb.Append(CollectInputsStatusMessage);
                }
                if (!Empty(RunStatusMessage))
                {
                    if (sb.Length > 0)
                        sb.AppendLine();
                    sb.Append(RunStatusMessage);
                }
                if (!Empty(PublishStatusMessage))
                {
                    if (sb.Length > 0)
                        sb.AppendLine();
                    sb.Append(PublishStatusMessage);
                }
                return sb.ToString();
            }
        }

        /// <summary>
        /// Repaints the area right of the buttons where the last status is drawn, and asks for
        /// StatusMessageChanged.
        /// </summary>
        private void InvalidateStatusArea()
        {
            Size totalButtonSize = GetTotalButtonSize();
            Rectangle rectangle = new Rectangle(totalButtonSize.Width, 0, ClientRectangle.Right, Height);
            Invalidate(rectangle);
            TheStatusMessageChanged = true;
        }

        /// <summary>
        /// Null parts become empty before NonTranslatable.FMT_StatusMessage combines the step label
        /// with the message.
        /// </summary>
        private string GetStatusMessage(string action, string message)
        {
            if (action == null)
                action = String.Empty;
            if (message == null)
                message = String.Empty;

            return string.Format(CultureInfo.CurrentCulture, NonTranslatable.FMT_StatusMessage, action, message);
        }

        /// <summary>
        /// Each status setter stores the value with its step label applied, so assigning a getter's
        /// value back would add the label twice; it also updates the last status and repaints.
        /// </summary>
        private string CollectElementsStatusMessage
        {
            get
            {
                return mCollectElementsStatusMessage;
            }
            set
            {
                mCollectElementsStatusMessage = GetStatusMessage(Resources.LABEL_CollectElements, value);
                LastStatusMessage = mCollectElementsStatusMessage;
                InvalidateStatusArea();
            }
        }

        private string CollectTransfersStatusMessage
        {
            get
            {
                return mCollectTransfersStatusMessage;
            }
            set
            {
                mCollectTransfersStatusMessage = GetStatusMessage(Resources.LABEL_CollectTransfers, value);
                LastStatusMessage = mCollectTransfersStatusMessage;
                InvalidateStatusArea();
            }
        }

        private string CollectInputsStatusMessage
        {
            get
            {
                return mCollectInputsStatusMessage;
            }
            set
            {
                mCollectInputsStatusMessage = GetStatusMessage(Resources.LABEL_CollectInputs, value);
                LastStatusMessage = mCollectInputsStatusMessage;
                InvalidateStatusArea();
            }
        }

        private string RunStatusMessage
        {
            get
            {
                return mRunStatusMessage;
            }
            set
            {
                mRunStatusMessage = GetStatusMessage(Resources.LABEL_Run, value);
                LastStatusMessage = mRunStatusMessage;
                InvalidateStatusArea();
            }
        }

        private string PublishStatusMessage
        {
            get
            {
                return mPublishStatusMessage;
            }
            set
            {
                mPublishStatusMessage = GetStatusMessage(Resources.LABEL_Publish, value);
                LastStatusMessage = mPublishStatusMessage;
                InvalidateStatusArea();
            }
        }

        private Size BitmapSize
        {
            get
            {
                return mBitmapSize;
            }
            set
            {
                mBitmapSize = value;
            }
        }

        private int CheckBoxWidth
        {
            get
            {
                return mCheckBoxWidth;
            }
            set
            {
                mCheckBoxWidth = value;
            }
        }

        /// <summary>
        /// Example: buttons of 128 by 23 give 640 by 23 in a horizontal row of five, and 128 by 115
        /// stacked vertically.
        /// </summary>
        private Size GetTotalButtonSize()
        {
            Size totalSize = GetButtonSize();
            if (HorizontalLayout)
                totalSize.Width = totalSize.Width * CaseButtons.Count;
            else
                totalSize.Height = totalSize.Height * CaseButtons.Count;
            return totalSize;
        }

        #endregion common button methods

        #region keyboard

        /// <summary>
        /// Space without Ctrl runs the focused step, with run-as-needed unless ShiftOn, and moves
        /// the marker on OK; Ctrl+Space only flips the focused check box, without saving it to the
        /// registry. The buttons and the marker are repainted in every case.
        /// </summary>
        protected void HandleButtonPress(bool controlPressed)
        {
            AFCaseButton focusedButton = FindFocusedButton();
            if (focusedButton == null)
                return;

            try
            {
                if (!controlPressed)
                {
                    AlreadyRan.Clear();
                    try
                    {
                        IgnoreFailedItems = false;
                        SaveInitializingState(true);
                        if (ButtonAction(focusedButton.ButtonID, !ShiftOn) == CaseRunnerButtonAction.OK)
                            UpdateNextID();
                    }
                    catch (Exception)
                    {
                    }
                    finally
                    {
                        RestoreInitializingState();
                    }
                }
                else
                {
                    focusedButton.Checked = !focusedButton.Checked;
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                InvalidateFocusedButton();
                InvalidateNextID();
            }
        }

        /// <summary>
        /// Moves focus one button back or forward with wrap-around: with five buttons and focus on
        /// 0, Left gives -1, which wraps to 4. With no focused button the first one is focused, and
        /// the result says whether that took.
        /// </summary>
        protected bool HandleArrowPress(bool leftPressed)
        {
            if (CaseButtons == null || CaseButtons.Count <= 0)
                return false;

            try
            {
                int index = FindFocusedButtonIndex();
                if (index < 0)
                {
                    SetFocusedButton(0);
                    index = FindFocusedButtonIndex();
                    return (index == 0);
                }

                InvalidateCaseButton(index);

                if (leftPressed)
                    index--;
                else
                    index++;

                if (index < 0)
                    index = CaseButtons.Count - 1;
                else if (index >= CaseButtons.Count)
                    index = 0;

                SetFocusedButton(index);
                InvalidateCaseButton(index);
            }
            catch (Exception)
            {
            }
            return true;
        }

        /// <summary>
        /// Entering the control focuses the first button when none is focused.
        /// </summary>
        protected override void OnEnter(EventArgs e)
        {
            base.OnEnter(e);

            try
            {
                if (FindFocusedButtonIndex() < 0)
                    SetFocusedButton(0);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Ctrl is read before StripModifierKeys removes it. Space is always handled, arrows only
        /// when HandleArrowPress succeeds, and everything else goes to the base class.
        /// </summary>
        [UIPermission(SecurityAction.LinkDemand, Window = UIPermissionWindow.AllWindows)]
        protected override bool ProcessDialogKey(Keys keyData)
        {
            bool controlPressed = ((keyData & Keys.Control) == Keys.Control);
            bool handled = false;

            switch (StripModifierKeys(keyData))
            {
                case Keys.Space:
                    HandleButtonPress(controlPressed);
                    handled = true;
                    break;
                case Keys.Left:
                case Keys.Up:
                    handled = HandleArrowPress(true);
                    break;
                case Keys.Right:
                case Keys.Down:
                    handled = HandleArrowPress(false);
                    break;
            }

            if (!handled)
                handled = base.ProcessDialogKey(keyData);

            return handled;
        }

        #endregion keyboard

        #region drawing

        /// <summary>
        /// The height is forced to fit the buttons, plus the progress bar in horizontal layout, and
        /// the width is at least the buttons' total. Example: horizontal buttons 23 high give 23 +
        /// 4 + 4 + 10 = 41.
        /// </summary>
        protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
        {
            Size totalButtonSize = GetTotalButtonSize();
            if (HorizontalLayout)
                height = totalButtonSize.Height + kiHalfButtonSpacing + kiProgressBarSpacing + kiProgressBarHeight;
            else
                height = totalButtonSize.Height;

            width = Math.Max(width, totalButtonSize.Width);
            base.SetBoundsCore(x, y, width, height, specified);
        }

        private static Point GetCenterLocation(Rectangle rect, Size size)
        {
            return DrawingHelper.GetCenterLocation(rect, size);
        }

        private static Point GetCenterLocation(Rectangle rect, int width, int height)
        {
            return DrawingHelper.GetCenterLocation(rect, width, height);
        }

        /// <summary>
        /// Empty while check boxes are hidden; otherwise a CheckBoxWidth square inset
        /// kiHalfButtonSpacing from the button's right edge and centered vertically.
        /// </summary>
        internal Rectangle CheckBoxRectangle(AFCaseButton afCaseButton, int startingX, int startingY)
        {
            Rectangle checkBoxRect = new Rectangle();
            if (afCaseButton != null && ShowRunAsNeededCheckBoxes)
            {
                Rectangle buttonBounds = afCaseButton.Bounds(startingX, startingY);
                Point center = GetCenterLocation(buttonBounds, CheckBoxWidth, CheckBoxWidth);
                checkBoxRect = new Rectangle(buttonBounds.Right - CheckBoxWidth - kiHalfButtonSpacing, center.Y, CheckBoxWidth, CheckBoxWidth);
            }
            return checkBoxRect;
        }

        /// <summary>
        /// Pushes one shared size into every button so the Bounds, Width and Height used by layout
        /// and hit testing match what was just computed.
        /// </summary>
        private void UpdateButtonSizes(Size buttonSize)
        {
            for (int i = 0; i < CaseButtons.Count; i++)
            {
                AFCaseButton button = CaseButtons[i];
                if (button != null)
                    button.ButtonSize = buttonSize;
            }
        }

        /// <summary>
        /// Draws the image left-aligned with half spacing and centered vertically, grayed when
        /// security makes the control read-only; an index outside the list draws nothing, but the
        /// rectangle is still returned so the text keeps its place.
        /// </summary>
        private Rectangle DrawButtonImage(Graphics g, int imageIndex, Rectangle rect)
        {
            Point location = GetCenterLocation(rect, BitmapSize);
            location.X = rect.Left + kiHalfButtonSpacing;
            Rectangle imageRect = new Rectangle(location, BitmapSize);

            if (imageIndex >= 0 && imageIndex < imageList.Images.Count)
            {
                if (!IsSecurityReadOnly)
                    g.DrawImage(AFOperations.ResizeImage(imageList.Images[imageIndex], 0d, 0d, false), imageRect.Location);
                else
                    ControlPaint.DrawImageDisabled(g, imageList.Images[imageIndex], imageRect.Location.X, imageRect.Location.Y, SystemColors.Control);
            }
            return imageRect;
        }

        /// <summary>
        /// Draws one button in layers. It looks pushed only while it is focused, pressed and not
        /// pressed on its check box, and read-only security shows it inactive and unfocused. Then
        /// come the image, text starting just right of the image, the check box, and a focus
        /// rectangle 3 pixels inside when the control has focus.
        /// </summary>
        internal void DrawButton(Graphics g, AFCaseButton afCaseButton, Rectangle rect)
        {
            if (afCaseButton == null)
                return;

            ButtonState buttonState = ButtonState.Pushed;
            bool focused = afCaseButton.Focused;
            if (!IsSecurityReadOnly)
            {
                if (!afCaseButton.Focused || !mbPressed || OnCheckBox)
                    buttonState = afCaseButton.ButtonState;
            }
            else
            {
                buttonState = ButtonState.Inactive;
                focused = false;
            }

            PushButtonState pushButtonState = DrawingHelper.ConvertButtonState(buttonState, focused);
            ButtonRenderer.DrawButton(g, rect, pushButtonState);

            Rectangle imageRect = DrawButtonImage(g, afCaseButton.ImageIndex, rect);

            if (ShowText)
            {
                int textX = imageRect.Right - 1;
                Point textLocation = GetCenterLocation(rect, afCaseButton.TextSize.Width, afCaseButton.TextSize.Height);
                Brush textBrush = !IsSecurityReadOnly ? SystemBrushes.ControlText : SystemBrushes.ControlDark;
                g.DrawString(afCaseButton.Text, Font, textBrush, new Point(textX, textLocation.Y));
            }

            if (ShowRunAsNeededCheckBoxes && afCaseButton.SupportsCheckBox)
            {
                Rectangle checkBoxRect = CheckBoxRectangle(afCaseButton, rect.X, rect.Y);
                ButtonState checkBoxState = !IsSecurityReadOnly ? ButtonState.Normal : ButtonState.Inactive;
                if (afCaseButton.Checked)
                    checkBoxState |= ButtonState.Checked;
                if (OnCheckBox && mbPressed && afCaseButton.Focused)
                    checkBoxState |= ButtonState.Pushed;
                ControlPaint.DrawCheckBox(g, checkBoxRect, checkBoxState);
            }

            if (ContainsFocus && afCaseButton.Focused)
            {
                Rectangle focusRect = rect;
                focusRect.Inflate(-3, -3);
                ControlPaint.DrawFocusRectangle(g, focusRect);
            }
        }

        /// <summary>
        /// All buttons share one size: the widest and tallest text (none when text is hidden), at
        /// least the bitmap height, plus full spacing both ways, the bitmap width and the check box
        /// width when shown. Example: text 90 by 13 with a 16 by 15 bitmap gives 114 by 23, or 128
        /// by 23 with a 14-pixel check box.
        /// </summary>
        private Size GetButtonSize()
        {
            Size textSize = new Size(0, 0);
            if (ShowText && CaseButtons != null && CaseButtons.Count > 0)
            {
                for (int i = 0; i < CaseButtons.Count; i++)
                {
                    AFCaseButton button = CaseButtons[i];
                    if (button != null)
                    {
                        Size size = button.TextSize;
                        if (size.Width > textSize.Width)
                            textSize.Width = size.Width;
                        if (size.Height > textSize.Height)
                            textSize.Height = size.Height;
                    }
                }
            }

            if (BitmapSize.Height > textSize.Height)
                textSize.Height = BitmapSize.Height;

            Size buttonSize = textSize;
            buttonSize.Width += kiButtonSpacing + BitmapSize.Width;
            buttonSize.Height += kiButtonSpacing;
            if (ShowRunAsNeededCheckBoxes)
                buttonSize.Width += CheckBoxWidth;

            return buttonSize;
        }

        /// <summary>
        /// Vertical layout leaves a 15-pixel gutter at the left for the progress column and the
        /// pending marker.
        /// </summary>
        private int ButtonStartingX
        {
            get
            {
                if (HorizontalLayout)
                    return 0;
                return 15;
            }
        }

        /// <summary>
        /// One segment per button: green when succeeded, yellow when failed, gray when it has an
        /// unticked check box, unfilled otherwise. White lines separate neighbouring segments, and
        /// a sunken border surrounds the bar, below the buttons horizontally or in the left gutter
        /// vertically.
        /// </summary>
        private void DrawProgressBar(PaintEventArgs e)
        {
            Size buttonSize = GetButtonSize();
            Size totalButtonSize = GetTotalButtonSize();

            int x = 0;
            int top = HorizontalLayout ? buttonSize.Height + kiProgressBarSpacing : 0;
            int y = top;
            int barWidth = HorizontalLayout ? buttonSize.Width : kiProgressBarWidth;
            int barHeight = HorizontalLayout ? kiProgressBarHeight : buttonSize.Height;

            for (int i = 0; i < CaseButtons.Count; i++)
            {
                AFCaseButton button = CaseButtons[i];
                if (button != null)
                {
                    Rectangle segment = new Rectangle(x, y, barWidth, barHeight);
                    if (button.CaseState == CaseStatesEnum.Succeeded)
                        e.Graphics.FillRectangle(mSucceededBrush, segment);
                    else if (button.CaseState == CaseStatesEnum.Failed)
                        e.Graphics.FillRectangle(mFailedBrush, segment);
                    else if (button.SupportsCheckBox && !button.Checked)
                        e.Graphics.FillRectangle(mUncheckedBrush, segment);

                    if (HorizontalLayout)
                        x += segment.Width;
                    else
                        y += segment.Height;
                }
            }

            x = 0;
            y = top;
            // Lines go only between segments, one fewer than the number of buttons.
            for (int i = 0; i < CaseButtons.Count - 1; i++)
            {
                if (CaseButtons[i] != null)
                {
                    int lineX = x;
                    int lineY = y;
                    int lineWidth = 0;
                    int lineHeight = 0;
                    if (HorizontalLayout)
                    {
                        lineHeight = barHeight;
                        lineX += barWidth;
                    }
                    else
                    {
                        lineWidth = barWidth;
                        lineY += barHeight;
                    }

                    Point start = new Point(lineX, lineY);
                    Point end = new Point(lineX + lineWidth, lineY + lineHeight);
                    e.Graphics.DrawLine(mVerticalProgressLinePen, start, end);

                    if (HorizontalLayout)
                        x += buttonSize.Width;
                    else
                        y += buttonSize.Height;
                }
            }

            int borderWidth = totalButtonSize.Width;
            int borderHeight = barHeight;
            if (!HorizontalLayout)
            {
                borderWidth = barWidth;
                borderHeight = totalButtonSize.Height;
            }
            Rectangle border = new Rectangle(0, top, borderWidth, borderHeight);
            ControlPaint.DrawBorder3D(e.Graphics, border, Border3DStyle.Sunken);
        }

        /// <summary>
        /// True only for an index inside the list whose button has a check box.
        /// </summary>
        public bool ButtonSupportsCheckBox(int index)
        {
            if (CaseButtons == null || CaseButtons.Count <= 0)
                return false;

            if (index >= 0 && index < CaseButtons.Count)
            {
                AFCaseButton button = CaseButtons[index];
                return (button != null && button.SupportsCheckBox);
            }
            return false;
        }

        /// <summary>
        /// The button's rectangle, or with checkBoxLocation its check box rectangle while check
        /// boxes are shown; every other case returns an empty rectangle.
        /// </summary>
        public Rectangle ButtonRectangle(int index, bool checkBoxLocation)
        {
            Rectangle rect = new Rectangle(0, 0, 0, 0);
            if (CaseButtons == null || CaseButtons.Count <= 0)
                return rect;

            if (index >= 0 && index < CaseButtons.Count)
            {
                AFCaseButton button = CaseButtons[index];
                if (button != null)
                {
                    Rectangle buttonRect = GetButtonRectangle(button);
                    if (!checkBoxLocation)
                        rect = buttonRect;
                    else if (ShowRunAsNeededCheckBoxes && button.SupportsCheckBox)
                        rect = CheckBoxRectangle(button, buttonRect.X, buttonRect.Y);
                }
            }
            return rect;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            Size buttonSize = GetButtonSize();
            // Sizes are pushed into the buttons on every paint before anything reads their bounds.
            UpdateButtonSizes(buttonSize);

            Rectangle pendingRect = new Rectangle();
            // The button at NextID is remembered for the marker, and the marker is skipped once
            // every step has succeeded.
            bool allSucceeded = true;
            for (int i = 0; i < CaseButtons.Count; i++)
            {
                AFCaseButton button = CaseButtons[i];
                if (button != null)
                {
                    if (allSucceeded && button.CaseState != CaseStatesEnum.Succeeded)
                        allSucceeded = false;

                    Rectangle buttonRect = GetButtonRectangle(button);
                    if (i == NextID)
                        pendingRect = buttonRect;

                    DrawButton(e.Graphics, button, buttonRect);
                }
            }

            Size totalButtonSize = GetTotalButtonSize();
            if (totalButtonSize.Width < Width && !Empty(LastStatusMessage))
            {
                int textX = totalButtonSize.Width + ButtonStartingX;
                int textWidth = Width;
                // While ErrorMessage has text the warning image goes first and the status text
                // moves right by its width.
                if (mWarningImage != null && !String.IsNullOrEmpty(ErrorMessage))
                {
                    textWidth -= mWarningImage.Width;
                    // Centered vertically, clamped to the top when the control is shorter than the
                    // image.
                    int imageY = (Height - mWarningImage.Height) / 2;
                    if (imageY < 0)
                        imageY = 0;
                    e.Graphics.DrawImage(AFOperations.ResizeImage(mWarningImage, 0d, 0d, false), new Point(textX, imageY));
                    textX += mWarningImage.Width;
                }

                Rectangle textRect = new Rectangle(textX, 0, textWidth, Height);
                StringFormat format = null;
                try
                {
                    format = new StringFormat();
                    format.Alignment = StringAlignment.Near;
                    format.LineAlignment = StringAlignment.Center;
                    e.Graphics.DrawString(LastStatusMessage, Font, SystemBrushes.ControlText, textRect, format);
                }
                finally
                {
                    if (format != null)
                    {
                        format.Dispose();
                        format = null;
                    }
                }
            }

            DrawProgressBar(e);

            if (!allSucceeded && NextID >= 0 && !pendingRect.IsEmpty)
                DrawPendingMarker(e.Graphics, pendingRect);
        }

        /// <summary>
        /// Draws a small blue triangle with a white outline pointing at the pending button: from
        /// below in horizontal layout with its tip on the bottom edge, from the left gutter in
        /// vertical layout with its tip on the left edge. The fourth point repeats the first to
        /// close the outline.
        /// </summary>
        private void DrawPendingMarker(Graphics g, Rectangle pendingRect)
        {
            if (g == null || NextID < 0 || pendingRect.IsEmpty)
                return;

            const int markerSize = 9;
            Point[] points = new Point[4];
            if (HorizontalLayout)
            {
                int center = (pendingRect.Right + pendingRect.Left) / 2;
                // pendingRect.Height serves as the bottom edge because horizontal buttons start at
                // y 0.
                points[0] = new Point(center, pendingRect.Height);
                points[1] = new Point(center - markerSize, pendingRect.Height + markerSize);
                points[2] = new Point(center + markerSize, pendingRect.Height + markerSize);
                points[3] = new Point(center, pendingRect.Height);
            }
            else
            {
                int center = (pendingRect.Top + pendingRect.Bottom) / 2;
                points[0] = new Point(pendingRect.Left, center);
                points[1] = new Point(pendingRect.Left - markerSize, center - markerSize);
                points[2] = new Point(pendingRect.Left - markerSize, center + markerSize);
                points[3] = new Point(pendingRect.Left, center);
            }
            g.FillPolygon(Brushes.Blue, points);
            g.DrawPolygon(Pens.White, points);
        }

        /// <summary>
        /// Repaints the pending button together with its progress segment so the marker is redrawn.
        /// </summary>
        private void InvalidateNextID()
        {
            if (NextID < 0 || NextID >= CaseButtons.Count)
                return;

            AFCaseButton button = CaseButtons[NextID];
            if (button != null)
            {
                Rectangle rect = GetButtonFocusRectangle(button);
                if (!rect.IsEmpty)
                    Invalidate(rect);
            }
        }

        /// <summary>
        /// Extends the button rectangle over its progress segment, downwards in horizontal layout,
        /// or from x 0 in vertical layout, so repaints also cover the bar and the marker.
        /// </summary>
        private Rectangle GetButtonFocusRectangle(AFCaseButton button)
        {
            Rectangle rect = GetButtonRectangle(button);
            if (!rect.IsEmpty)
            {
                if (HorizontalLayout)
                {
                    int height = rect.Height + kiProgressBarSpacing + kiProgressBarHeight;
                    rect = new Rectangle(rect.X, rect.Y, rect.Width, height);
                }
                else
                {
                    int width = rect.Width + kiProgressBarWidth;
                    rect = new Rectangle(0, rect.Y, width, rect.Height);
                }
            }
            return rect;
        }

        /// <summary>
        /// The position is the button's index times its own width or height, so the shared size
        /// must already have been pushed; a button not in the list gives an empty rectangle.
        /// </summary>
        private Rectangle GetButtonRectangle(AFCaseButton button)
        {
            Rectangle rect = new Rectangle();
            if (button == null)
                return rect;

            int index = CaseButtons.IndexOf(button);
            if (index < 0)
                return rect;

            if (HorizontalLayout)
                rect = button.Bounds(ButtonStartingX + index * button.Width, 0);
            else
                rect = button.Bounds(ButtonStartingX, index * button.Height);

            return rect;
        }

        private void InvalidateCaseButton(int index)
        {
            if (CaseButtons == null || CaseButtons.Count <= 0)
                return;
            if (index < 0 || index >= CaseButtons.Count)
                return;

            AFCaseButton button = CaseButtons[index];
            if (button != null)
            {
                Rectangle rect = GetButtonFocusRectangle(button);
                if (!rect.IsEmpty)
                    Invalidate(rect);
            }
        }

        private void InvalidateFocusedButton()
        {
            if (CaseButtons == null || CaseButtons.Count <= 0)
                return;

            for (int i = 0; i < CaseButtons.Count; i++)
            {
                AFCaseButton button = CaseButtons[i];
                if (button != null)
                {
                    Rectangle rect = GetButtonFocusRectangle(button);
                    if (!rect.IsEmpty)
                        Invalidate(rect);
                }
            }
        }

        #endregion drawing

        #region focus and mouse

        /// <summary>
        /// Focuses exactly the button at the index and unfocuses every other; an index out of range
        /// changes nothing.
        /// </summary>
        private void SetFocusedButton(int index)
        {
            if (CaseButtons == null || CaseButtons.Count <= 0)
                return;
            if (index < 0 || index >= CaseButtons.Count)
                return;

            for (int i = 0; i < CaseButtons.Count; i++)
            {
                AFCaseButton button = CaseButtons[i];
                if (button != null)
                    button.Focused = (index == i);
            }
        }

        private int FindFocusedButtonIndex()
        {
            if (CaseButtons == null || CaseButtons.Count <= 0)
                return -1;

            for (int i = 0; i < CaseButtons.Count; i++)
            {
                AFCaseButton button = CaseButtons[i];
                if (button != null && button.Focused)
                    return i;
            }
            return -1;
        }

        private AFCaseButton FindFocusedButton()
        {
            if (CaseButtons == null || CaseButtons.Count <= 0)
                return null;

            for (int i = 0; i < CaseButtons.Count; i++)
            {
                AFCaseButton button = CaseButtons[i];
                if (button != null && button.Focused)
                    return button;
            }
            return null;
        }

        /// <summary>
        /// Walks the same positions as FindButton, repainting the focused button before clearing
        /// every focus flag.
        /// </summary>
        private void RemoveButtonFocus()
        {
            int x = ButtonStartingX;
            int y = 0;
            for (int i = 0; i < CaseButtons.Count; i++)
            {
                AFCaseButton button = CaseButtons[i];
                if (button != null)
                {
                    if (button.Focused)
                    {
                        Rectangle rect = new Rectangle(x, y, button.ButtonSize.Width, button.ButtonSize.Height);
                        Invalidate(rect);
                    }
                    button.Focused = false;

                    if (HorizontalLayout)
                        x += button.ButtonSize.Width;
                    else
                        y += button.ButtonSize.Height;
                }
            }
        }

        /// <summary>
        /// Walks the buttons from ButtonStartingX in layout order and returns a hit test for the
        /// first one containing the point, flagged when the point is on a shown check box. The
        /// result is never null; on a miss its button is null.
        /// </summary>
        internal AFCaseButtonHitTest FindButton(Point location)
        {
            AFCaseButtonHitTest hitTest = new AFCaseButtonHitTest();
            int x = ButtonStartingX;
            int y = 0;
            for (int i = 0; i < CaseButtons.Count; i++)
            {
                AFCaseButton button = CaseButtons[i];
                if (button != null)
                {
                    Rectangle bounds = new Rectangle(x, y, button.ButtonSize.Width, button.ButtonSize.Height);
                    if (bounds.Contains(location))
                    {
                        hitTest.AFCaseButton = button;
                        hitTest.CaseButtonType = button.CaseButtonType;
                        hitTest.StartingXLocation = x;
                        hitTest.Bounds = bounds;
                        if (ShowRunAsNeededCheckBoxes && button.SupportsCheckBox &&
                            CheckBoxRectangle(button, x, y).Contains(location))
                        {
                            hitTest.OnCheckBox = true;
                        }
                        break;
                    }

                    if (HorizontalLayout)
                        x += button.ButtonSize.Width;
                    else
                        y += button.ButtonSize.Height;
                }
            }
            return hitTest;
        }

        /// <summary>
        /// Ignored while an action runs. A left press clears button focus and, unless security
        /// makes the control read-only, marks the pressed button as active and focused, notes
        /// whether the press landed on its check box, clears the tool tip and repaints the button.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);

            if (CurrentlyExecutingAction)
                return;

            Point location = new Point(e.X, e.Y);
            if (e.Button == MouseButtons.Left)
            {
                RemoveButtonFocus();
                if (!IsSecurityReadOnly)
                {
                    mbMouseDown = true;
                    toolTip.SetToolTip(this, String.Empty);

                    AFCaseButtonHitTest hitTest = FindButton(location);
                    if (hitTest != null)
                    {
                        mActiveCaseButton = hitTest.AFCaseButton;
                        if (mActiveCaseButton != null)
                        {
                            mActiveCaseButton.Focused = true;
                            mbPressed = true;
                            OnCheckBox = hitTest.OnCheckBox;
                            Invalidate(hitTest.Bounds);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The step's status text, or its caption while that status is empty; a null or unknown
        /// button gives the combined StatusMessage.
        /// </summary>
        internal string GetStatusMsg(AFCaseButton button)
        {
            if (button == null)
                return StatusMessage;

            string message = String.Empty;
            switch (button.CaseButtonType)
            {
                case CaseRunnerButton.CollectElements:
                    message = !Empty(CollectElementsStatusMessage) ? CollectElementsStatusMessage : button.Text;
                    break;
                case CaseRunnerButton.CollectTransfers:
                    message = !Empty(CollectTransfersStatusMessage) ? CollectTransfersStatusMessage : button.Text;
                    break;
                case CaseRunnerButton.CollectInputs:
                    message = !Empty(CollectInputsStatusMessage) ? CollectInputsStatusMessage : button.Text;
                    break;
                case CaseRunnerButton.Run:
                    message = !Empty(RunStatusMessage) ? RunStatusMessage : button.Text;
                    break;
                case CaseRunnerButton.Publish:
                    message = !Empty(PublishStatusMessage) ? PublishStatusMessage : button.Text;
                    break;
                default:
                    message = StatusMessage;
                    break;
            }
            return message;
        }

        /// <summary>
        /// While the left button is held, the pressed look follows whether the pointer is still on
        /// the active button, and on its check box when the press began there. Otherwise the tool
        /// tip shows the hovered step's status or the combined status, and is set only when its
        /// text changes.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            Point location = new Point(e.X, e.Y);
            AFCaseButtonHitTest hitTest = FindButton(location);
            if (hitTest == null)
                return;

            if (mbMouseDown)
            {
                bool wasPressed = mbPressed;
                mbPressed = Object.ReferenceEquals(hitTest.AFCaseButton, mActiveCaseButton);
                if (mbPressed && OnCheckBox)
                    mbPressed = hitTest.OnCheckBox;

                if (wasPressed != mbPressed)
                    InvalidateFocusedButton();
            }
            else if (hitTest.AFCaseButton != null)
            {
                string message = GetStatusMsg(hitTest.AFCaseButton);
                if (message != toolTip.GetToolTip(this))
                    toolTip.SetToolTip(this, message);
            }
            else
            {
                string message = StatusMessage;
                if (message != toolTip.GetToolTip(this))
                    toolTip.SetToolTip(this, message);
            }
        }

        /// <summary>
        /// On the button body, cycles the step's state NotRun, Succeeded, Failed and back, writes
        /// it as the step's status and moves the marker to the next index, wrapping from Publish to
        /// 0; on the check box, flips it and saves it to the registry.
        /// </summary>
        private void SetStateMessage()
        {
            if (!OnCheckBox)
            {
                if (mActiveCaseButton.CaseState == CaseStatesEnum.NotRun)
                    mActiveCaseButton.CaseState = CaseStatesEnum.Succeeded;
                else if (mActiveCaseButton.CaseState == CaseStatesEnum.Succeeded)
                    mActiveCaseButton.CaseState = CaseStatesEnum.Failed;
                else if (mActiveCaseButton.CaseState == CaseStatesEnum.Failed)
                    mActiveCaseButton.CaseState = CaseStatesEnum.NotRun;

                string state = CaseStateString(mActiveCaseButton.CaseState);
                switch (mActiveCaseButton.CaseButtonType)
                {
                    case CaseRunnerButton.CollectElements:
                        CollectElementsStatusMessage = Resources.TITLE_StateEquals + state;
                        NextID = 1;
                        break;
                    case CaseRunnerButton.CollectTransfers:
                        CollectTransfersStatusMessage = Resources.TITLE_StateEquals + state;
                        NextID = 2;
                        break;
                    case CaseRunnerButton.CollectInputs:
                        CollectInputsStatusMessage = Resources.TITLE_StateEquals + state;
                        NextID = 3;
                        break;
                    case CaseRunnerButton.Run:
                        RunStatusMessage = Resources.TITLE_StateEquals + state;
                        NextID = 4;
                        break;
                    case CaseRunnerButton.Publish:
                        PublishStatusMessage = Resources.TITLE_StateEquals + state;
                        NextID = 0;
                        break;
                    default:
                        break;
                }
            }
            else
            {
                mActiveCaseButton.Checked = !mActiveCaseButton.Checked;
                SaveCheck(mActiveCaseButton.CaseButtonType, mActiveCaseButton.Checked);
            }
        }

        /// <summary>
        /// Set by OnMouseUp for a left release and read by ExecuteActiveCaseButton to decide
        /// whether to repaint the buttons.
        /// </summary>
        private bool InvalidateTheFocusedButton
        {
            get;
            set;
        }

        /// <summary>
        /// The click is not run here: a left release while the active button is still pressed
        /// starts the one-millisecond timer, so the step runs from timer_Tick after this handler
        /// has returned.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);

            if (CurrentlyExecutingAction)
                return;

            InvalidateNextID();
            InvalidateTheFocusedButton = (e.Button == MouseButtons.Left);

            if (e.Button == MouseButtons.Left && mbPressed && mActiveCaseButton != null)
                timer.Start();
        }

        private void timer_Tick(object sender, EventArgs e)
        {
            // Stopped first so one release fires the timer once.
            timer.Stop();
            ExecuteActiveCaseButton();
        }

        /// <summary>
        /// A body click runs the step through ButtonAction, with run-as-needed unless ShiftOn, and
        /// a check box click flips the box. The press state is then cleared, and the buttons and
        /// the marker are repainted.
        /// </summary>
        private void ExecuteActiveCaseButton()
        {
            if (CurrentlyExecutingAction)
                return;

            if (!OnCheckBox)
            {
                AlreadyRan.Clear();
                try
                {
                    IgnoreFailedItems = false;
                    SaveInitializingState(true);
                    if (ButtonAction(mActiveCaseButton.ButtonID, !ShiftOn) == CaseRunnerButtonAction.OK)
                        UpdateNextID();
                }
                catch (Exception)
                {
                }
                finally
                {
                    RestoreInitializingState();
                }
            }
            else
            {
                mActiveCaseButton.Checked = !mActiveCaseButton.Checked;
            }

            mbMouseDown = false;
            mbPressed = false;
            OnCheckBox = false;
            mActiveCaseButton = null;

            if (InvalidateTheFocusedButton)
                InvalidateFocusedButton();

            InvalidateNextID();
        }

        /// <summary>
        /// Focus changes repaint the buttons so the focus rectangle appears or disappears.
        /// </summary>
        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            InvalidateFocusedButton();
        }

        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
            InvalidateFocusedButton();
        }

        #endregion focus and mouse

        #region context menu

        /// <summary>
        /// Edits the current configuration object in a dialog; Apply and OK both apply the dialog's
        /// configuration and save it to the registry, and the wait cursor and Apply handler are
        /// removed in the finally block.
        /// </summary>
        private void configureToolStripMenuItem_Click(object sender, EventArgs e)
        {
            CaseRunnerProperties dlg = null;
            try
            {
                UseWaitCursor = true;
                dlg = new CaseRunnerProperties();
                dlg.CaseRunnerConfig = CaseRunnerConfig;
                dlg.ApplyButton += new AFFormBase.ApplyButtonEventHandler(dlg_ApplyButton);
                if (dlg.ShowDialog(this) == DialogResult.OK)
                    UpdateCaseRunnerConfig(dlg.CaseRunnerConfig, true);
            }
            catch (Exception)
            {
            }
            finally
            {
                UseWaitCursor = false;
                if (dlg != null)
                {
                    dlg.ApplyButton -= new AFFormBase.ApplyButtonEventHandler(dlg_ApplyButton);
                    dlg.Dispose();
                    dlg = null;
                }
            }
        }

        /// <summary>
        /// Adopts the configuration when it is a different object, optionally saves it, copies the
        /// run-as-needed flags to the four check box buttons, refits the size through SetBoundsCore
        /// and repaints; a null configuration is ignored.
        /// </summary>
        private void UpdateCaseRunnerConfig(CaseRunnerConfig config, bool bSaveToRegistry)
        {
            if (config == null)
                return;

            if (!Object.ReferenceEquals(config, CaseRunnerConfig))
                CaseRunnerConfig = config;

            if (bSaveToRegistry)
                SaveRegistrySettings();

            for (int i = 0; i < CaseButtons.Count; i++)
            {
                AFCaseButton button = CaseButtons[i];
                if (button.CaseButtonType == CaseRunnerButton.CollectElements)
                    button.Checked = CollectElementsRunAsNeeded;
                else if (button.CaseButtonType == CaseRunnerButton.CollectTransfers)
                    button.Checked = CollectTransfersRunAsNeeded;
                else if (button.CaseButtonType == CaseRunnerButton.CollectInputs)
                    button.Checked = CollectInputsRunAsNeeded;
                else if (button.CaseButtonType == CaseRunnerButton.Run)
                    button.Checked = RunRunAsNeeded;
            }

            SetBoundsCore(Left, Top, Width, Height, BoundsSpecified.Size);
            Invalidate();
        }

        /// <summary>
        /// Applies only when the dialog sends a CaseRunnerConfig.
        /// </summary>
        private void dlg_ApplyButton(object sender, ApplyButtonChangeEventArgs e)
        {
            CaseRunnerConfig config = e.ApplyObject as CaseRunnerConfig;
            if (config != null)
                UpdateCaseRunnerConfig(config, true);
        }

        /// <summary>
        /// Copies the combined status text; the true argument keeps it on the clipboard after the
        /// application exits.
        /// </summary>
        private void copyTextToolStripMenuItem_Click(object sender, EventArgs e)
        {
            DataObject dataObject = new DataObject();
            dataObject.SetData(DataFormats.Text, StatusMessage);
            Clipboard.SetDataObject(dataObject, true);
        }

        #endregion context menu

        /// <summary>
        /// States outside the three known ones give the unknown-state text.
        /// </summary>
        internal static string CaseStateString(CaseStatesEnum caseState)
        {
            string state = Resources.TITLE_CaseStateUnknown;
            switch (caseState)
            {
                case CaseStatesEnum.NotRun:
                    state = Resources.TITLE_CaseStateNotRun;
                    break;
                case CaseStatesEnum.Succeeded:
                    state = Resources.TITLE_CaseStateSucceeded;
                    break;
                case CaseStatesEnum.Failed:
                    state = Resources.TITLE_CaseStateFailed;
                    break;
                default:
                    break;
            }
            return state;
        }

        #endregion methods

        #region Component Designer generated code

        /// <summary>
        /// Builds the tool tip, the context menu with its Configure and Copy Text items, and the
        /// one-millisecond timer that OnMouseUp uses to run a click after the handler returns.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AFCaseRunnerCtrl));
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.configureToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.copyTextToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.timer = new System.Windows.Forms.Timer(this.components);
            this.contextMenuStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // contextMenuStrip
            // 
            this.contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.configureToolStripMenuItem,
            this.copyTextToolStripMenuItem});
            this.contextMenuStrip.Name = "contextMenuStrip";
            resources.ApplyResources(this.contextMenuStrip, "contextMenuStrip");
            // 
            // configureToolStripMenuItem
            // 
            this.configureToolStripMenuItem.Name = "configureToolStripMenuItem";
            resources.ApplyResources(this.configureToolStripMenuItem, "configureToolStripMenuItem");
            this.configureToolStripMenuItem.Click += new System.EventHandler(this.configureToolStripMenuItem_Click);
            // 
            // copyTextToolStripMenuItem
            // 
            this.copyTextToolStripMenuItem.Name = "copyTextToolStripMenuItem";
            resources.ApplyResources(this.copyTextToolStripMenuItem, "copyTextToolStripMenuItem");
            this.copyTextToolStripMenuItem.Click += new System.EventHandler(this.copyTextToolStripMenuItem_Click);
            // 
            // timer
            // 
            this.timer.Interval = 1;
            this.timer.Tick += new System.EventHandler(this.timer_Tick);
            // 
            // AFCaseRunnerCtrl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ContextMenuStrip = this.contextMenuStrip;
            this.Name = "AFCaseRunnerCtrl";
            this.contextMenuStrip.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
