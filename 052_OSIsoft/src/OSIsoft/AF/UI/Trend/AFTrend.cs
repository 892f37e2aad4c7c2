using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Printing;
using System.Windows;
using System.Windows.Forms;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Time;
using OSIsoft.AF.UnitsOfMeasure;
using OSIsoft.AF.PI;
using OSIsoft.AF.UI.Trend.Properties;
using OSIsoft.PISymbols;
using OSIsoft.PISymbols.DataLibrary;


namespace OSIsoft.AF.UI.Trend
{
    /// <summary> AF Trend Control for AF Attributes, AFValues, PI Points and PI Expressions.  </summary>
    public partial class AFTrend : System.Windows.Forms.UserControl
    {
        #region Constructors
        /// <summary>    Default constructor. </summary>
        public AFTrend()
        {
            // The designer creates mainPage and hosts it in elementHost, so it must run before any
            // mainPage member is touched below.
            InitializeComponent();

            // set-up and default behaviors
            mainPage.DelayRegeneration = true;
            // Rendering stays suspended from here until OnLoad's finally block clears
            // DelayRegeneration. Traces added before load are only queued.
            mainPage.AFTrend = this;
            // Sets the shared PITimeZoneInfo.Instance from the machine's local zone, so it applies
            // beyond this one control.
            PITimeZoneInfo.Instance = PITimeZoneInfo.ConvertTimeZoneInfo(TimeZoneInfo.Local);

            // These two items start hidden. They can still be toggled from code, and the Opening
            // handler keeps their check marks in step with the properties.
            showTrendTitleToolStripMenuItem.Visible = false;
            showCorrelationCoefficientToolStripMenuItem.Visible = false;
            // WPF drag events from the hosted page all go through CheckDragOperation, each with
            // its own DragTypeEnum value.
            mainPage.DragEnter += mainPage_DragEnter;
            mainPage.DragLeave += mainPage_DragLeave;
            mainPage.DragOver += mainPage_DragOver;
            mainPage.Drop += mainPage_Drop;
            mainPage.TrendLoadComplete += mainPage_TrendLoadComplete;
            mainPage.ZoomChanged += mainPage_ZoomChanged;
        }

        /// <summary>   Releases the unmanaged resources used by the Panel and optionally releases the
        ///             managed resources. </summary>
        /// <param name="disposing"> true to release both managed and unmanaged resources; false to
        ///                          release only unmanaged resources. </param>
        protected override void Dispose(bool disposing)
        {
            // Child controls such as elementHost are disposed by the base Control.Dispose. Only
            // the designer's component container, which holds the context menu, is disposed here.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Private Methods
        /// <summary>    Normalize the start and end times (Start before End). </summary>
        /// <param name="startTime">    The start time. </param>
        /// <param name="endTime">  The end time. </param>
        private void NormalizeStartAndEndTimes(ref DateTime startTime, ref DateTime endTime)
        {
            // Swaps only when start is strictly later. Equal times are left as they are.
            if (startTime > endTime)
            {
                //swap start and end times
                DateTime tempTime = startTime;
                startTime = endTime;
                endTime = tempTime;
            }
        }
        #endregion

        #region Zoom
        /// <summary>    Gets the zoom range. </summary>
        /// <returns>   The zoom range. </returns>
        public TrendRange ZoomRange()
        {
            // Works on copies, so a reversed StartTime/EndTime pair is left reversed on the
            // control itself.
            DateTime startTime = StartTime;
            DateTime endTime = EndTime;

            NormalizeStartAndEndTimes(ref startTime, ref endTime);

            return mainPage.ZoomRange(startTime, endTime);
        }
        /// <summary> Event queue for all listeners interested in ZoomChanged events.  </summary>
        public event EventHandler<ZoomEventArgs> ZoomChanged;
        /// <summary>    Raises the ZoomChanged event. </summary>
        /// <param name="e">    The ZoomEventArgs to process. </param>
        protected virtual void OnZoomChanged(ZoomEventArgs e)
        {
            // An exception thrown by a subscriber is swallowed so it cannot break the page's zoom
            // handling. Subscribers after the one that threw are not called.
            try
            {
                if (ZoomChanged != null)
                    ZoomChanged(this, e);
            }
            catch (Exception)
            {
            }
        }
        #endregion

        #region Public Methods for Drag Operations and Menu Items

        /// <summary> Sets the menu option changed. </summary>
        /// <param name="menuOptionChanged">    The menu option changed. </param>
        public void SetMenuOptionChanged(MenuOptionChanged<EventArgs> menuOptionChanged)
        {
            // Holds a single callback. Each call replaces the previous one, and null turns it off.
            this.mMenuOptionChanged = menuOptionChanged;
        }

        /// <summary> Sets the drag operation. </summary>
        /// <param name="dragOperation">    The drag operation. </param>
        public void SetDragOperation(DragOperation<DragDropInfo> dragOperation)
        {
            // Holds a single callback. Each call replaces the previous one. While it is null every
            // drag is refused.
            this.mDragOperation = dragOperation;
        }

        /// <summary> Gets or sets a value indicating whether this object is single scale. </summary>
        /// <value>    true if this object is single scale, false if not. </value>
        public Boolean IsSingleScale { get { return this.mainPage.IsSingleScale; } set { this.mainPage.IsSingleScale = value; } }

        /// <summary> Gets or sets a value indicating whether [allow drop]. </summary>
        /// <value> true if [allow drop], false if not. </value>
        [
        DefaultValue(false),
        Bindable(true),
        Browsable(true),
        Description("Gets or sets a value indicating whether this element can be used as the target of a drag-and-drop operation.")
        ]
        public override Boolean AllowDrop
        {
            get { return this.mainPage.AllowDrop; }
            // Both the WinForms host and the WPF page must accept drops, or the page never
            // receives drag events. The getter reads only the page.
            set
            {
                this.elementHost.AllowDrop = value;
                this.mainPage.AllowDrop = value;
            }
        }
        #endregion

        #region Drag 'n Drop requests
        /// <summary>  Check drag operation  </summary>
        /// <param name="dragType"> . </param>
        /// <param name="e">        Drag event information. </param>
        private void CheckDragOperation(DragDropInfo.DragTypeEnum dragType, System.Windows.DragEventArgs e)
        {
            // Starts by refusing the drop and marking it handled. Only a callback that sets
            // ValidDropObject changes this to Link and lets the event continue.
            e.Effects = System.Windows.DragDropEffects.None;
            e.Handled = true;

            if (mDragOperation != null)
            {
                try
                {
                    // Copies the WPF drag data into a WinForms DataObject so the callback receives
                    // the WinForms IDataObject type. Each format is copied on its own, so one
                    // format that throws on GetData is skipped without losing the rest.
                    System.Windows.Forms.DataObject dataObject = new System.Windows.Forms.DataObject();
                    if (e.Data != null)
                    {
                        string[] formats = e.Data.GetFormats();
                        if (formats != null && formats.Length > 0)
                        {
                            foreach (var format in formats)
                            {
                                if (!string.IsNullOrEmpty(format))
                                {
                                    try
                                    {

                                        object obj = e.Data.GetData(format);
                                        dataObject.SetData(format, obj);
                                    }
                                    catch (Exception)
                                    {
                                    }

                                }

                            }
                        }
                    }
                    // Uses the cursor's screen position at the moment of handling, not the
                    // position inside the WPF page.
                    DragDropInfo info = new DragDropInfo(dragType, dataObject,Control.MousePosition);
                    mDragOperation(info);

                    //if the drop object is valid set the drag effect
                    if (info.ValidDropObject)
                    {
                        // Link is the only effect ever offered. Copy and Move are never allowed.
                        e.Effects = System.Windows.DragDropEffects.Link;
                        e.Handled = false;
                    }
                    else
                        e.Effects = System.Windows.DragDropEffects.None;
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>    Main page drag over. </summary>
        /// <param name="sender">   Source of the event. </param>
        /// <param name="e">        Drag event information. </param>
        void mainPage_DragOver(object sender, System.Windows.DragEventArgs e)
        {
            // Runs on every mouse move during a drag, so the callback should return quickly.
            CheckDragOperation(DragDropInfo.DragTypeEnum.Over, e);
        }

        /// <summary>    Main page drop. </summary>
        /// <param name="sender">   Source of the event. </param>
        /// <param name="e">        Drag event information. </param>
        void mainPage_Drop(object sender, System.Windows.DragEventArgs e)
        {
            CheckDragOperation(DragDropInfo.DragTypeEnum.Drop, e);
        }

        /// <summary>    Main page drag leave. </summary>
        /// <param name="sender">   Source of the event. </param>
        /// <param name="e">        Drag event information. </param>
        void mainPage_DragLeave(object sender, System.Windows.DragEventArgs e)
        {
            // Leave also calls the callback, which lets the host clear any drag feedback. The
            // effect it sets has no further use.
            CheckDragOperation(DragDropInfo.DragTypeEnum.Leave, e);
        }

        /// <summary>    Main page drag enter. </summary>
        /// <param name="sender">   Source of the event. </param>
        /// <param name="e">        Drag event information. </param>
        void mainPage_DragEnter(object sender, System.Windows.DragEventArgs e)
        {
            CheckDragOperation(DragDropInfo.DragTypeEnum.Enter, e);
        }
        #endregion
        #region Public Properties

        /// <summary> Gets the aft traceset for the AF trend.  </summary>
        /// <value>    a traceset. </value>
        public AFTrendTraceSets AFTraceSets { get { return this.mAFTraceSets; } set { this.mAFTraceSets = value; } }

        /// <summary> Gets or sets the AFValues that are set for this trend. </summary>
        /// <value>    The afvalues. </value>
        protected AFValues AFValues { get { return this.mAFValues; } set { this.mAFValues = value; } }
        #endregion

        #region Public Methods
        /// <summary> Sets the AFValues to use for AFValues buffering.</summary>
        /// <param name="afvalues">    The afvalues. </param>
        public void SetAFValues(AFValues afvalues)
        {
            // Stores only the reference. The values are turned into traces in OnLoad by
            // AddAFValueTraceSets, and nothing shown here processes values set after load.
            this.AFValues = afvalues;
        }

        /// <summary> Clears all traces within the trend. </summary>
        public void ClearTraces()
        {
            try
            {
                // Clear empties the same collection object the caller assigned through
                // AFTraceSets, not a copy. The reference is then dropped.
                if (this.AFTraceSets != null)
                    this.AFTraceSets.Clear();

                this.AFTraceSets = null;

                // The page is cleared and reverted after the trace sets are dropped.
                // mAttributeTraceSets is not cleared, so GetTraceSet still returns the earlier
                // trace sets for the same attribute IDs.
                this.mainPage.ClearTraces();
                this.mainPage.Revert();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>  Loads the traces in the trace set.  </summary>
        public void LoadTraces()
        {
            //this action should not occur until the Load has completed
            if (!this.mOnLoadCompleted)
                return;

            try
            {
                // Calls made before OnLoad finishes are ignored, because OnLoad loads the queued
                // traces itself. Exceptions are swallowed.
                this.mainPage.LoadTraces();
            }
            catch (Exception)
            {
            }
        }

        /// <summary> Sets a trace visibility. </summary>
        /// <param name="traceIdentifier">    The trace identifier. </param>
        /// <param name="visible">          true to visible. </param>
        public void SetTraceVisibility(string traceIdentifier, bool visible)
        {
            this.mainPage.SetTraceVisibility(traceIdentifier, visible);
        }

        /// <summary> Sets a trace visibility. </summary>
        /// <param name="index">    Zero-based index of the element to remove. </param>
        /// <param name="visible">  true to visible. </param>

        public void SetTraceVisibility(int index, bool visible)
        {
            this.mainPage.SetTraceVisibility(index, visible);
        }

        /// <summary> Adds the AF values with the options associated with how the values are processed. </summary>
        /// <param name="afvalues">    The afvalues that contains the AF values to add. </param>
        /// <param name="showMarkers">  Set to true to show markers for the trace. </param>
        /// <param name="traceIdentifier">    The trace identifier. </param>
        /// <param name="serverName">  The server name that this trace resulted from processing. </param>
        /// <param name="range">    The time range. </param>
        /// <param name="displayUOM">    The UOM value for the trace.  </param>
        /// <param name="forceStep">     Force Step is true to treat the trace values as if they were step.   </param>
        public void AddAFValues(AFValues afvalues, bool showMarkers, string traceIdentifier, string serverName, AFTimeRange range, UOM displayUOM, bool forceStep)
        {
            // A null or empty collection throws before any work, even though the rest of the
            // method swallows exceptions.
            if ((afvalues == null) || (afvalues.Count <= 0))
                throw (new System.ArgumentNullException("AF values", "Invalid list of AF values."));

            // Sorts the caller's collection in place, so the caller sees the new order.
            afvalues.Sort();

            //Get the first valid AFValue
            AFValue firstValue = afvalues[0];
            // Defaults to element 0 even when it is bad. The loop replaces it with the first good
            // value that has an attribute, and that value decides the trace's type, units,
            // description and server.
            AFAttribute firstValueAttribute = afvalues[0].Attribute;
            foreach (AFValue afvalue in afvalues)
            {
                if (afvalue != null)
                    if ((afvalue.IsGood) && (afvalue.Attribute != null))
                    {
                        firstValue = afvalue;
                        firstValueAttribute = afvalue.Attribute;
                        break;
                    }
            }

            // This happens when no good value has an attribute and element 0 has none or a deleted
            // one.
            if (AFValid(firstValueAttribute) == false)
                throw new System.ArgumentException("AF values", "Attribute is invalid.");

            try
            {


                // Everything from here is inside a catch that swallows all exceptions, so a
                // failure adds no trace and reports nothing.
                AFValue afvalue = firstValue;
                AFTrendTraceSet traceSet = InitializeAFTrace(afvalue, kTimeColumn, kValueName, displayUOM);
                // An explicit server name takes precedence. Otherwise SetTheServerName tries the
                // attribute's PI system and then its PI point.
                if (!String.IsNullOrEmpty(serverName))
                    traceSet.ServerName = serverName;
                else
                    SetTheServerName(afvalue.Attribute, traceSet);

                // Either the attribute's Step flag or forceStep makes the trace stepped.
                traceSet.SteppedData = firstValueAttribute.Step | forceStep;
                traceSet.TraceIdentifier = traceIdentifier;

                // Element 0 is added here and the loop starts at 1, so each element is added
                // exactly once. AddAFTraceValue drops values with no valid attribute, so bad
                // values that carry an attribute are still plotted.
                AddAFTraceValue(traceSet, afvalues[0]);
                traceSet.ShowTraceMarkers = showMarkers;

                // AddAFTraceValue widens only Minimum and Maximum. StartTime and EndTime stay at
                // the chosen value's timestamp unless a range is applied below.
                for (int index = 1; (index < afvalues.Count); ++index)
                {
                    afvalue = afvalues[index];
                    if (afvalue != null)
                        AddAFTraceValue(traceSet, afvalue);
                }

                // AFTimeRange.Empty means no range was given. A reversed range is normalized
                // before use.
                if (!AFTimeRange.Empty.Equals(range))
                {
                    // if we have a time range for the values set accordingly
                    DateTime start = (DateTime)range.StartTime;
                    DateTime end = (DateTime)range.EndTime;
                    NormalizeStartAndEndTimes(ref start, ref end);
                    traceSet.StartTime = start;
                    traceSet.EndTime = end;
                }
                // we cannot use SetTheTrendTimeRange since we need to add just this single trace
                AddTrace(traceSet, false);
            }
            catch (Exception)
            {
            }

        }

        /// <summary> Gets or sets the start time of the Trend. </summary>
        /// <value>    The start time. </value>
        public DateTime StartTime { get { return this.mStartTime; } set { this.mStartTime = value; } }

        /// <summary> Gets or sets the end time of the trend. </summary>
        /// <value>    The end time. </value>
        public DateTime EndTime
        {
            get { return this.mEndTime; }
            set { this.mEndTime = value; }
        }

        /// <summary> Gets or sets the trend title. </summary>
        /// <value>    The trend title. </value>
        public String TrendTitle
        {
            get { return this.mTrendTitle; }
            set
            {
                this.mTrendTitle = value;
                this.mainPage.TrendTitle = value;
            }
        }

        /// <summary> Gets or sets a value indicating whether [show trend title]. </summary>
        /// <value> true if [show trend title], false if not. </value>
        public Boolean ShowTrendTitle
        {
            get { return this.mShowTrendTitle; }
            set
            {
                this.mShowTrendTitle = value;
                this.mainPage.ShowTrendTitle = value;
            }
        }

        /// <summary> Gets or sets a value indicating whether [show description] in the legend. </summary>
        /// <value> true if [show description], false if not. </value>
        public Boolean ShowDescription
        {
            get { return this.mShowDescription; }
            set
            {
                this.mShowDescription = value;
                this.mainPage.LegendShowDescription = value;
            }
        }

        /// <summary> Gets or sets a value indicating whether [show server name] in the legend. </summary>
        /// <value> true if [show server name], false if not. </value>
        public Boolean ShowServerName
        {
            get { return this.mShowServerName; }
            set
            {
                this.mShowServerName = value;
                this.mainPage.LegendShowServerName = value;
            }
        }

        /// <summary> Gets or sets a value indicating whether [show value name] within the legend. </summary>
        /// <value> true if [show value name], false if not. </value>
        public Boolean ShowValueName
        {
            get { return this.mShowValueName; }
            set
            {
                this.mShowValueName = value;
                this.mainPage.LegendShowTagName = value;
            }
        }

        /// <summary> Gets or sets a value indicating whether [show uom] within the name or legend. </summary>
        /// <value> true if [show uom], false if not. </value>
        public Boolean ShowUOM
        {
            get { return this.mShowUOM; }
            set
            {
                this.mShowUOM = value;
                this.mainPage.LegendShowEngUnit = value;
            }
        }

        /// <summary> Gets or sets a value indicating whether [show correlation coefficient] for a trace. </summary>
        /// <value> true if [show correlation coefficient], false if not. </value>
        public Boolean ShowCorrelationCoefficient
        {
            get { return this.mShowCorrelationCoefficient; }
            set
            {
                this.mShowCorrelationCoefficient = value;
                this.mainPage.LegendShowCorrelationCoefficient = value;
            }
        }

        /// <summary> Gets or sets a value indicating whether the show trace lines.  </summary>
        /// <value> true if show trace lines, false if not. </value>
        public Boolean ShowTraceLines
        {
            get { return mShowTraceLines; }
            set
            {
                mShowTraceLines = value;
                this.mainPage.ShowTraceLines = value;
            }
        }

        /// <summary> Gets or sets a value indicating whether [show grid lines]. </summary>
        /// <value> true if [show grid lines], false if not. </value>
        public Boolean ShowGridLines
        {
            get { return this.mShowGridLines; }
            set
            {
                this.mShowGridLines = value;
                this.mainPage.ShowGridLines = value;
            }
        }

        /// <summary> Gets or sets a value indicating whether [show value]. </summary>
        /// <value> true if [show value], false if not. </value>
        public Boolean ShowValue
        {
            get { return mShowValue; }
            set
            {
                mShowValue = value;
                this.mainPage.LegendShowValue = value;
            }
        }

        /// <summary> Gets or sets a value indicating whether to [show trace markers]. </summary>
        /// <value> true if [show trace markers], false if not. </value>
        public Boolean ShowTraceMarkers
        {
            get { return mShowTraceMarkers; }
            set
            { mShowTraceMarkers = value; }
        }
        /// <summary>Gets or sets a value indicating whether [hide all menu options], controlling the context menu for the trend. </summary>
        /// <value> true if [hide all menu options], false if not. </value>
        public Boolean HideAllMenuOptions
        {
            get { return this.mHideAllMenuOptions; }
            set
            {
                this.mHideAllMenuOptions = value;
                // Only setting true has an effect. CheckMenuOptionVisibility removes the items
                // from the strip, so setting false later does not bring them back.
                if (value == true)
                    CheckMenuOptionVisibility();
            }
        }

        #endregion

        #region Public events

        /// <summary> Raises the <see cref="E:System.Windows.Forms.Control.Load" /> event. </summary>
        /// <param name="e">  A <see cref="T:System.EventArgs" /> that contains the event data. </param>
        protected override void OnLoad(EventArgs e)
        {
            // The order matters. Values and trace sets are queued while regeneration is still
            // delayed, then the page loads them, and only then are the display options pushed to
            // the page and menu.
            try
            {
                base.OnLoad(e);

                // add the AFAttribute to the trace sets
                AddAFValueTraceSets();

                // add the AFTraceSets to the trace
                if ((this.AFTraceSets != null) && (this.AFTraceSets.Count > 0))
                {
                    // Null entries are skipped. Each trace set is queued without loading; the
                    // LoadTraces call below loads them all at once.
                    foreach (AFTrendTraceSet afTraceSet in this.AFTraceSets)
                    {
                        if (afTraceSet != null)
                            AddTrace(afTraceSet, false);
                    }
                }

                //enforce the following settings before loading actual traces
                this.mainPage.LoadTraces();
                // Load runs after the traces are queued, so the first render already includes
                // them.
                this.mainPage.Load();

                //now initialize and perform the proper settings
                InitializeMainPage();
            }
            finally
            {
                // Regeneration is re-enabled even if a step above threw. When the page is not
                // loaded yet, the refresh is deferred to mainPage_TrendLoadComplete.
                this.mainPage.DelayRegeneration = false;
                if (this.mainPage.TrendLoaded)
                    this.mainPage.RefreshTrendDisplayNow();
                else
                    this.mLoadRefreshTheTrendDispay = true;
            }

            //the OnLoad is completed
            this.mOnLoadCompleted = true;
        }
        #endregion
        #region Events
        /// <summary> Mains page zoom changed.</summary>
        /// <param name="sender">   Source of the event. </param>
        /// <param name="e">        Zoom event information. </param>
        private void mainPage_ZoomChanged(object sender, ZoomEventArgs e)
        {
            OnZoomChanged(e);
        }

        /// <summary> Mains page trend load complete.</summary>
        /// <param name="sender">   Source of the event. </param>
        /// <param name="e">        Event information. </param>
        void mainPage_TrendLoadComplete(object sender, EventArgs e)
        {
            // Refreshes only when OnLoad found the page not yet loaded. The flag is not cleared in
            // this class, so later load-complete events also refresh.
            if (!this.mLoadRefreshTheTrendDispay)
                return;

            if (this.mainPage != null)
                this.mainPage.RefreshTrendDisplayNow();
        }
        #endregion
        #region Public/Internal Methods

        /// <summary> Initialize main page. </summary>
        private void InitializeMainPage()
        {
            // The title is shown only when it is non-empty. ShowTrendTitle true with an empty
            // title shows no title and an unchecked item, while mShowTrendTitle stays true.
            Boolean hasTitle = !String.IsNullOrEmpty(TrendTitle);
            Boolean showTitle = ShowTrendTitle && hasTitle;

            if (hasTitle)
                this.mainPage.TrendTitle = TrendTitle;
            this.mainPage.ShowTrendTitle = showTitle;
            this.showTrendTitleToolStripMenuItem.Checked = showTitle;

            this.showDescriptionToolStripMenuItem.Checked = ShowDescription;
            this.mainPage.LegendShowDescription = ShowDescription;

            this.showServerNameToolStripMenuItem.Checked = ShowServerName;
            this.mainPage.LegendShowServerName = ShowServerName;

            // Reads the field directly. The ShowValueName getter returns the same field, so the
            // result is identical.
            this.showValueNameToolStripMenuItem.Checked = mShowValueName;
            this.mainPage.LegendShowTagName = mShowValueName;

            this.mainPage.LegendShowEngUnit = ShowUOM;
            this.showUOMToolStripMenuItem.Checked = ShowUOM;

            this.mainPage.LegendShowCorrelationCoefficient = ShowCorrelationCoefficient;
            this.showCorrelationCoefficientToolStripMenuItem.Checked = ShowCorrelationCoefficient;

            this.mainPage.LegendShowValue = ShowValue;
            this.showValueToolStripMenuItem.Checked = ShowValue;

            this.mainPage.ShowTraceLines = ShowTraceLines;


            // Single scale lives on the page, so the check mark is read back from it rather than
            // from a field here.
            this.singleScaledToolStripMenuItem.Checked = this.IsSingleScale;

        }
        /// <summary> When ready add the TraceSet into the trend. </summary>
        /// <remarks>
        /// In some cases the trace can be loaded before the UI has loaded we have a delay
        /// regeneration flag that will keep the trend from being rendered until after the UI has
        /// been successfully loaded. In this case the trace can be added at that time.  In the
        /// other case if the Trend has been loaded then the trace is added and the trace load is
        /// performed.
        /// </remarks>
        /// <param name="afTraceSet">  The afTraceSet. </param>
        /// <param name="loadTraces"> Load traces property. </param>
        public void AddTrace(AFTrendTraceSet afTraceSet, bool loadTraces)
        {
            // A null trace set is ignored.
            if (afTraceSet == null)
                return;

            this.mainPage.AddTrace(afTraceSet, loadTraces);
        }

        /// <summary>   Query if 'afobject' is ok. </summary>
        /// <param name="afobject"> The afobject. </param>
        /// <returns>   true if ok, false if not. </returns>

        private static bool AFValid(object afobject)
        {
            // A non-null object counts as valid unless it is a deleted AFObject or a deleted
            // IAFList. Objects of any other type are only checked for null.
            return (afobject != null && !IsDeleted(afobject));
        }

        /// <summary>   Determines whether the specified object has been deleted. </summary>
        /// <param name="afobject"> The afobject. </param>
        /// <returns>   true if deleted, false if not. </returns>
        private static bool IsDeleted(object afobject)
        {
            AFObject afobj = afobject as AFObject;
            if (afobj != null)
                if (afobj.IsDeleted)
                    return true;

            if (IsAFListAndIsDeleted(afobject as IList))
                return true;

            return false;
        }

        /// <summary>   Query if 'list' is an af list and is deleted. </summary>
        /// <param name="list"> The list. </param>
        /// <returns>   true if af list and is deleted, false if not. </returns>
        internal static bool IsAFListAndIsDeleted(IList list)
        {
            IAFList afList = list as IAFList;
            return afList != null && afList.IsDeleted;
        }

        /// <summary>   Adds AFValue Trace Sets. </summary>
        private void AddAFValueTraceSets()
        {
            // A null or empty AFValues collection adds nothing.
            if (this.AFValues == null || (this.AFValues.Count <= 0))
                return;

            //Record all the trace needing to be processed into the trend 
            HashSet<AFTrendTraceSet> traceSets = new HashSet<AFTrendTraceSet>();

            //add the AFValues
            this.AFValues.Sort();

            //Process the values against the time range
            DateTime start = this.StartTime;
            DateTime end = this.EndTime;

            // Every trace set built here gets the same normalized window.
            NormalizeStartAndEndTimes(ref start, ref end);

            foreach (AFValue afvalue in this.AFValues)
            {
                if (afvalue == null)
                    continue;
                if (!AFValid(afvalue.Attribute))
                    continue;
                //Get the trace set if it exists in the trace set or the attribute cashe, otherwise create a new trace set
                AFTrendTraceSet afTraceSet = GetTraceSet(afvalue);
                if (afTraceSet != null)
                {
                    // The window is applied only when both StartTime and EndTime are later than
                    // DateTime.MinValue. Otherwise each set keeps the timestamp of its first
                    // value.
                    if ((this.StartTime > System.DateTime.MinValue) && (this.EndTime > System.DateTime.MinValue))
                    {
                        afTraceSet.StartTime = start;
                        afTraceSet.EndTime = end;
                    }
                    // AddAFTraceValue widens Minimum and Maximum to cover every numeric value of
                    // the set.
                    AddAFTraceValue(afTraceSet, afvalue);

                    // add trace set to update list
                    traceSets.Add(afTraceSet);
                }
            }

            //Add the trace sets to the main trend
            foreach (AFTrendTraceSet afTraceSet in traceSets)
                AddTrace(afTraceSet, false);
        }

        /// <summary> Add the AF value to the AFTraceSet. </summary>
        /// <param name="afTraceSet">  The traceset. </param>
        /// <param name="afvalue">  The AFvalue. </param>

        private void AddAFTraceValue(AFTrendTraceSet afTraceSet, AFValue afvalue)
        {
            if (afTraceSet == null)
                return;

            //check the validity of the values first before including them into the trace
            if (afvalue == null)
                return;
            if (!(AFValid(afvalue.Attribute)))
                return;
            AFTrendTraceValue afTraceValue = GetAFTraceValue(afvalue);
            if (afTraceValue != null)
            {
                afTraceSet.Add(afTraceValue);
                // Only the value range is widened here, never the time range.
                UpdateBoundaries(afTraceSet, afvalue);
            }
        }
        /// <summary> Gets a traceset using either the AFValue or the the cashe of the AF attributes already processed.</summary>
        /// <param name="afvalue">  The AFvalue. </param>
        /// <returns>   The trace set. </returns>
        protected AFTrendTraceSet GetTraceSet(AFValue afvalue)
        {
            if (afvalue == null)
                return null;
            if (!AFValid(afvalue.Attribute))
                return null;

            AFTrendTraceSet tracerSet = null;
            Guid aid = afvalue.Attribute.ID;
            // The cache is keyed by attribute ID, so a trace set built by an earlier call,
            // including AddAFValues, is reused and extended.
            if ((this.mAttributeTraceSets != null) && (this.mAttributeTraceSets.ContainsKey(aid)))
            {
                tracerSet = this.mAttributeTraceSets[aid];
                return tracerSet;
            }
            try
            {
                // Any exception becomes a null result, so the caller skips the value.
                tracerSet = InitializeAFTrace(afvalue, kTimeColumn, kValueName, null);
            }
            catch (Exception)
            {


            }
            return tracerSet;

        }

        /// <summary> Add the AFvalue to the traceset. </summary>
        /// <param name="afvalue">  The AFvalue. </param>
        /// <param name="afTraceSet">  The AFtraceset. </param>
        private void AddAFValue(AFValue afvalue, AFTrendTraceSet afTraceSet)
        {
            if (afvalue == null)
                return;
            if (!AFValid(afvalue.Attribute))
                return;

            if (afTraceSet != null)
            {
                // Widens the time window and, for numeric values, the value range to include this
                // value.
                DateTime time = (DateTime)afvalue.Timestamp;
                if (time < afTraceSet.StartTime)
                    afTraceSet.StartTime = time;
                if (time > afTraceSet.EndTime)
                    afTraceSet.EndTime = time;

                double result = 0;
                if (GetDoubleValue(afvalue.Value, out result))
                {
                    if (result < afTraceSet.Minimum)
                        afTraceSet.Minimum = result;
                    if (result > afTraceSet.Maximum)
                        afTraceSet.Maximum = result;
                }
            }
        }

        /// <summary> Update boundaries. </summary>
        /// <param name="afTraceSet">  The AFtraceset. </param>
        /// <param name="afvalue">  The AFValue. </param>
        private void UpdateBoundaries(AFTrendTraceSet afTraceSet, AFValue afvalue)
        {
            if (afTraceSet == null)
                return;
            if (afvalue == null)
                return;

            double result = 0;
            // Non-numeric values leave the range unchanged.
            if (GetDoubleValue(afvalue.Value, out result))
            {
                if (result < afTraceSet.Minimum)
                    afTraceSet.Minimum = result;
                if (result > afTraceSet.Maximum)
                    afTraceSet.Maximum = result;
            }
        }

        /// <summary> Initializes the af trace set. </summary>
        /// <param name="afvalue">  The AFValue. </param>
        /// <param name="timeColumn">  The time column. </param>
        /// <param name="valueName">  The AFvalue name. </param>
        /// <param name="displayUOM">  The display UOM. </param>
        /// <returns>   af trace set. </returns>
        private AFTrendTraceSet InitializeAFTrace(AFValue afvalue, string timeColumn, string valueName, UOM displayUOM)
        {
            if (afvalue == null)
                return null;
            if (!AFValid(afvalue.Attribute))
                return null;

            Guid aid = afvalue.Attribute.ID;
            AFTrendTraceSet result = new AFTrendTraceSet();
            try
            {
                result.ColumnName = timeColumn;
                result.ValueName = valueName;

                // Falls back to the attribute name when no identifier is set. AddAFValues
                // overwrites it afterwards with the caller's identifier.
                if (String.IsNullOrEmpty(result.TraceIdentifier))
                    result.TraceIdentifier = afvalue.Attribute.Name;

                //There is only one type of time column
                AFTrendTraceSet.AFTrendPropertyType timeColumnPropertyID = AFTrendTraceSet.AFTrendPropertyType.TotalColumnID;
                //Get the data types using AFAttributeProperty to set the trace set
                Type afAttributeProperty = afvalue.Attribute.Type;
                // GetAFDataType also sets the value property type through its out parameter.
                AFTrendTraceSet.AFTrendDataType valueDataType = AFTrendTraceSet.GetAFDataType(afAttributeProperty, out timeColumnPropertyID);
                // An object-typed attribute holding an enumeration value is forced to a stepped
                // digital trace, whatever GetAFDataType returned.
                if (afAttributeProperty == typeof(object))
                {
                    if (afvalue.Value is AFEnumerationValue)
                    {
                        //Values are Digital Binary or Digital String
                        timeColumnPropertyID = AFTrendTraceSet.AFTrendPropertyType.SteppedData;
                        valueDataType = AFTrendTraceSet.AFTrendDataType.Digital;
                    }
                }
                result.EventType = valueDataType;
                result.ValueColumnType = valueDataType;
                result.ValuePropertyType = timeColumnPropertyID;
                
                //set the time and value ranges for the TraceSet
                result.StartTime = (DateTime)(afvalue.Timestamp);
                result.EndTime = (DateTime)(afvalue.Timestamp);

                // The first value sets Minimum equal to Maximum. A non-numeric first value falls
                // back to a 0 to 100 scale.
                double firstValue = 0;
                if (GetDoubleValue(afvalue.Value, out firstValue))
                {
                    result.Minimum = firstValue;
                    result.Maximum = firstValue;
                }
                else
                {
                    result.Minimum = 0;
                    result.Maximum = 100;
                }
                result.DisplayUUOM = displayUOM;

                //set units of measure first by checking the display UOM, then the AFValue and finally the AFAttribute 
                if (displayUOM != null)
                    result.EngineeringUnits = displayUOM.Abbreviation;
                else
                {
                    AFAttribute attribute = afvalue.Attribute;
                    if (afvalue.UOM != null)
                    {
                        result.EngineeringUnits = afvalue.UOM.Abbreviation;
                    }
                    else if (attribute != null && attribute.SourceUOM != null)
                    {
                        result.EngineeringUnits = attribute.SourceUOM.Abbreviation;
                    }
                    else
                    {
                        result.EngineeringUnits = string.Empty;
                    }
                }
                //get the description for the trace set from the AFValue set
                result.Description = GetDescription(afvalue);

                //Add the attribute to the list of knowns
                if (mAttributeTraceSets == null)
                    mAttributeTraceSets = new Dictionary<Guid, AFTrendTraceSet>();

                // Overwrites any earlier entry for this attribute. A trace set that was already
                // added to the page stays there, but GetTraceSet now returns the new one.
                this.mAttributeTraceSets[aid] = result;



            }
            catch (Exception ex)
            {
                // Rethrows to the caller. GetTraceSet turns it into null, and AddAFValues swallows
                // it.
                throw ex;
            }
            return result;
        }

        /// <summary> Set the server name. </summary>
        /// <param name="afattribute">  The attribute. </param>
        /// <param name="afTraceSet">  The traceset. </param>
        private static void SetTheServerName(AFAttribute afattribute, AFTrendTraceSet afTraceSet)
        {
            if (afattribute == null)
                return;
            if (afTraceSet == null)
                return;

            // The PI system name is preferred and the PI point's server is the fallback. With
            // neither, ServerName is left unchanged.
            if (afattribute.PISystem != null)
            {
                string serverName = afattribute.PISystem.Name;
                afTraceSet.ServerName = serverName;
                return;
            }

            string piServerName;

            PIPoint piPoint = afattribute.PIPoint;
            if (piPoint != null)
                if (piPoint.Server != null)
                {
                    piServerName = piPoint.Server.ToString();
                    afTraceSet.ServerName = piServerName;
                    return;
                }

        }

        /// <summary> Gets the description from the AFvalue.  </summary>
        /// <param name="afvalue">  The AFValue. </param>
        /// <returns>   The description for the trace. </returns>
        private string GetDescription(AFValue afvalue)
        {
            if (afvalue == null)
                return string.Empty;
            if (!AFValid(afvalue.Attribute))
                return string.Empty;

            string description = afvalue.Attribute.Description;
            // The attribute description wins. The PI point's "descriptor" attribute is only read
            // when it is empty.
            if (!string.IsNullOrEmpty(description))
                return description;

            PIPoint pipoint = afvalue.Attribute.PIPoint;
            if (pipoint == null)
                return description;

            try
            {
                //must load the attributes before doing anything
                pipoint.LoadAttributes(new string[] { "descriptor" });
                description = pipoint.GetAttribute("descriptor") as string;
                if (!string.IsNullOrEmpty(description))
                    return description;
            }
            catch (Exception)
            {
                //explicitly disregard the exception since we are only checking for the pipoint description
            }

            return description;
        }

        /// <summary> Gets an AFtracevalue. </summary>
        /// <param name="afvalue">  The AFvalue. </param>
        /// <returns>   The trace value. </returns>
        private AFTrendTraceValue GetAFTraceValue(AFValue afvalue)
        {
            if (afvalue == null)
                return null;
            if (!(AFValid(afvalue.Attribute)))
                return null;
            return new AFTrendTraceValue(afvalue);
        }

        /// <summary> Get a double value based upon the AFValue Value.</summary>
        /// <param name="value">   The value. </param>
        /// <param name="result"> [out] The result for the extract conversion. </param>
        /// <returns>   true if it succeeds, false if it fails. </returns>
        private bool GetDoubleValue(object value, out double result)
        {
            // result is 0 on every false return.
            result = 0;
            if (value == null)
                return false;
            try
            {
                string s = value as string;
				if (s == null)
                {
                    result = Convert.ToDouble(value);
                }
                else
                {
                    //We have a string it might be a convertible double
                    if (!double.TryParse(s, out result))
                    {
                        return false;
                    }
                }
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        #endregion

        #region Events
        ///<summary> Even queue for all listeners interested in RevertMenuSelected events. </summary>
        public event EventHandler<EventArgs> RevertMenuSelected;
        /// <summary> Raises the <see cref="E:RevertMenuSelected" /> event.</summary>
        /// <param name="e">  A <see cref="T:System.EventArgs" /> that contains the event data. </param>
        protected virtual void OnRevertMenuSelected(EventArgs e)
        {
            try
            {
                // An exception from a subscriber is swallowed. Subscribers after the one that
                // threw are not called.
                if (RevertMenuSelected != null)
                    RevertMenuSelected(this, e);
            }
            catch (Exception)
            {
            }
        }
        #endregion

        #region Protected members
        /// <summary> Raises the <see cref="E:System.Windows.Forms.Control.Paint" /> event.</summary>
        /// <param name="e">   A <see cref="T:System.Windows.Forms.PaintEventArgs" /> that contains the event data. </param>
        protected override void OnPaint(PaintEventArgs e)
        {
            //Paint the trend here
            base.OnPaint(e);

            //If we are in the middle of a revert issue it
            if (this.IssueTheRevert)
            {
                // The flag is cleared before reverting so that a repaint caused by the revert does
                // not start it again.
                this.IssueTheRevert = false;
                IssueRevert();
            }
        }
        #endregion

        #region Private properties
        /// <summary> Gets or sets a value indicating whether [issue the revert]. </summary>
        /// <value>    true if [issue the revert], false if not. </value>
        protected bool IssueTheRevert
        {
            get { return this.mIssueTheRevert; }
            set
            {
                this.mIssueTheRevert = value;
                // Invalidate queues a paint, and OnPaint performs the revert. This way the revert
                // runs after the context menu has closed.
                if (value)
                    this.Invalidate();
            }
        }
        #endregion
        #region Context Menu processing

        /// <summary> Context menu item clicked</summary>
        /// <param name="sender">   Source of the event. </param>
        /// <param name="e">        Item clicked event information. </param>
        private void contextMenuStrip_ItemClicked(object sender, System.Windows.Forms.ToolStripItemClickedEventArgs e)
        {
            // Returns before the try block, so the menu option callback is not called for revert.
            // The revert event is raised instead.
            if (Object.Equals(e.ClickedItem, this.toolStripMenuItemRevert))
            {
                //do this after the context menu is closed
                this.IssueTheRevert = true;
                return;
            }

            try
            {
                if (Object.Equals(e.ClickedItem, this.showValueToolStripMenuItem))
                {
                    // The property is set from the inverted check state and then the check mark is
                    // flipped. Both must change together, or the next click toggles the wrong way.
                    this.ShowValue = !this.showValueToolStripMenuItem.Checked;
                    this.showValueToolStripMenuItem.Checked = !this.showValueToolStripMenuItem.Checked;
                    return;
                }
                if (Object.Equals(e.ClickedItem, this.showTrendTitleToolStripMenuItem))
                {
                    this.ShowTrendTitle = !this.showTrendTitleToolStripMenuItem.Checked;
                    this.showTrendTitleToolStripMenuItem.Checked = !this.showTrendTitleToolStripMenuItem.Checked;
                    return;
                }
                if (Object.Equals(e.ClickedItem, this.showDescriptionToolStripMenuItem))
                {
                    this.ShowDescription = !this.showDescriptionToolStripMenuItem.Checked;
                    this.showDescriptionToolStripMenuItem.Checked = !this.showDescriptionToolStripMenuItem.Checked;
                    return;
                }
                if (Object.Equals(e.ClickedItem, this.showServerNameToolStripMenuItem))
                {
                    this.ShowServerName = !this.showServerNameToolStripMenuItem.Checked;
                    this.showServerNameToolStripMenuItem.Checked = !this.showServerNameToolStripMenuItem.Checked;
                    return;
                }
                if (Object.Equals(e.ClickedItem, this.showValueNameToolStripMenuItem))
                {
                    this.ShowValueName = !this.showValueNameToolStripMenuItem.Checked;
                    this.showValueNameToolStripMenuItem.Checked = !this.showValueNameToolStripMenuItem.Checked;
                    return;
                }
                if (Object.Equals(e.ClickedItem, this.showUOMToolStripMenuItem))
                {
                    this.ShowUOM = !this.showUOMToolStripMenuItem.Checked;
                    this.showUOMToolStripMenuItem.Checked = !this.showUOMToolStripMenuItem.Checked;
                    return;
                }
                if (Object.Equals(e.ClickedItem, this.showCorrelationCoefficientToolStripMenuItem))
                {
                    this.ShowCorrelationCoefficient = !this.showCorrelationCoefficientToolStripMenuItem.Checked;
                    this.showCorrelationCoefficientToolStripMenuItem.Checked = !this.showCorrelationCoefficientToolStripMenuItem.Checked;
                }
                if (Object.Equals(e.ClickedItem, this.singleScaledToolStripMenuItem))
                {
                    // Single scale is set on the page directly, because it has no backing field
                    // here.
                    this.mainPage.IsSingleScale = !this.singleScaledToolStripMenuItem.Checked;
                    this.singleScaledToolStripMenuItem.Checked = !this.singleScaledToolStripMenuItem.Checked;
                }
            }
            finally
            {
                // Runs for every clicked item except revert, even when no option matched.
                if (this.mMenuOptionChanged != null)
                {
                    try
                    {
                        this.mMenuOptionChanged(EventArgs.Empty);
                    }
                    catch (Exception)
                    { ; }
                }
            }
        }

        /// <summary> Issue revert to the parent.</summary>
        internal void IssueRevert()
        {
            try
            {
                // Exceptions from Revert are swallowed. The finally block still raises
                // RevertMenuSelected.
                this.mainPage.Revert();

                return;
            }
            catch (Exception)
            {
                return;
            }
            finally
            {
                OnRevertMenuSelected(EventArgs.Empty);
            }
        }

        /// <summary> Initialize checks.</summary>
        private void InitializeChecks()
        {
        }

        /// <summary> Check menu option visibility.</summary>
        private void CheckMenuOptionVisibility()
        {
            if (HideAllMenuOptions)
            {
                this.toolStripSeparator1.Visible = false;
                // The items are removed from the strip, not only hidden, so only the revert item
                // remains and the change is permanent.
                this.contextMenuStrip.Items.Remove(this.toolStripSeparator1);

                this.showValueToolStripMenuItem.Visible = false;
                this.contextMenuStrip.Items.Remove(this.showValueToolStripMenuItem);

                this.showTrendTitleToolStripMenuItem.Visible = false;
                this.contextMenuStrip.Items.Remove(this.showTrendTitleToolStripMenuItem);

                this.showDescriptionToolStripMenuItem.Visible = false;
                this.contextMenuStrip.Items.Remove(this.showDescriptionToolStripMenuItem);

                this.showServerNameToolStripMenuItem.Visible = false;
                this.contextMenuStrip.Items.Remove(this.showServerNameToolStripMenuItem);

                this.showValueNameToolStripMenuItem.Visible = false;
                this.contextMenuStrip.Items.Remove(this.showValueNameToolStripMenuItem);

                this.showUOMToolStripMenuItem.Visible = false;
                this.contextMenuStrip.Items.Remove(this.showUOMToolStripMenuItem);

                this.showCorrelationCoefficientToolStripMenuItem.Visible = false;
                this.contextMenuStrip.Items.Remove(this.showCorrelationCoefficientToolStripMenuItem);

                // The check margin is turned off because no checkable item remains.
                this.contextMenuStrip.ShowCheckMargin = false;

                this.singleScaledToolStripMenuItem.Visible = false;
                this.contextMenuStrip.Items.Remove(this.singleScaledToolStripMenuItem);
            }
        }

        /// <summary> Context menu opening</summary>
        /// <param name="sender">   Source of the event. </param>
        /// <param name="e">        Cancel event. </param>
        private void contextMenuStrip_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // The check marks are refreshed from the properties on every opening, because the
            // properties can be changed from code without touching the menu.
            if (!this.HideAllMenuOptions)
            {
                this.showValueToolStripMenuItem.Checked = this.ShowValue;
                this.showTrendTitleToolStripMenuItem.Checked = this.ShowTrendTitle;
                this.showDescriptionToolStripMenuItem.Checked = this.ShowDescription;
                this.showServerNameToolStripMenuItem.Checked = this.ShowServerName;
                this.showValueNameToolStripMenuItem.Checked = this.ShowValueName;
                this.showUOMToolStripMenuItem.Checked = this.ShowUOM;
                this.singleScaledToolStripMenuItem.Checked = this.IsSingleScale;
                this.showCorrelationCoefficientToolStripMenuItem.Checked = this.ShowCorrelationCoefficient;
            }
        }

        #endregion
    }
}
