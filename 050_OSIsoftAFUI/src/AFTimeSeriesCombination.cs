using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using OSIsoft.AF.Time;
using OSIsoft.AF.Asset;
using OSIsoft.AF.UI.PropertyPage;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// Provides an AF look and feel for dragging and dropping collection of objects
    /// </summary>
    [Designer("System.Windows.Forms.Design.ParentControlDesigner, System.Design", typeof(IDesigner))]
    public class AFTimeSeriesCombination : AFPropertyPage, ITrendHost
    {
        /// <summary>
        /// Set when the expanders' widths need refitting to the client area. The refit itself runs
        /// in ExecutePostProcessEvent.
        /// </summary>
        private bool mUpdateWidth;
        private System.ComponentModel.IContainer components;
        private AFExpanderControl afExpanderControl2;
        private AFTrendPage afTrendPage1;
        private AFExpanderControl afExpanderControl1;
        private AFViewControl afViewControl1;

        /// <summary>
        /// Initializes a new instance of the <see cref="AFTimeSeriesCombination">AFTimeSeriesCombination</see> class.
        /// </summary>
        public AFTimeSeriesCombination()
            : base()
        {
            InitializeComponent();

            // Initial minimum: the wider expander plus room for a vertical scrollbar, and both
            // expanders' minimum heights stacked. CheckMinimumSizes replaces this on load.
            int maxWidth = Math.Max(afExpanderControl1.MinimumSize.Width, afExpanderControl2.MinimumSize.Width) + SystemInformation.VerticalScrollBarWidth;
            int sumHeights = afExpanderControl1.MinimumSize.Height + afExpanderControl2.MinimumSize.Height;

            MinimumSize = new System.Drawing.Size(maxWidth, sumHeights);
            // Lets the user scroll to the expanders when the page is smaller than them.
            AutoScroll = true;

            Scroll += new ScrollEventHandler(AFTimeSeriesCombination_Scroll);
        }

        /// <summary>
        /// Overridden layout event handler
        /// </summary>
        /// <param name="e">The event args for layout.</param>
        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);
            // Every layout pass requests a width refit. The refit is deferred through UpdateWidth
            // rather than done during layout.
            UpdateWidth = true;
        }

        /// <summary>
        /// Invalidating the trend page and its children forces it to repaint the area exposed by
        /// scrolling.
        /// </summary>
        private void AFTimeSeriesCombination_Scroll(object sender, ScrollEventArgs e)
        {
            //try to keep the neighbor from painting itself onto abandoned real estate when this control is scrolled...
            afTrendPage1.Invalidate(true);
        }


        /// <summary>
        /// Provides a standard means for tying data context from hosting app to the current control/form.
        /// </summary>
        /// <param name="afobject">The underlying parent for this control.</param>
        /// <param name="afcontext">The context for this control. Usually an <see cref="AFServer">AFServer</see> or <see cref="AFDatabase">AFDatabase</see> object.</param>
        /// <param name="afpath">The path of the underlying parent for this control.</param>
        /// <param name="affilter">The filter for this control.</param>
        public override void AFSetObject(object afobject, object afcontext, string afpath, object affilter)
        {
            //clear the chart
            this.afTrendPage1.ClearTraces();

            // The chart is cleared first, so traces from the previous object do not stay next to
            // the new view.
            this.afViewControl1.AFSetObject(afobject, afcontext, afpath, affilter);
        }

        #region ITrendHost Members

        /// <summary>
        /// Adds a trace to the trend..
        /// </summary>
        /// <param name="trace">The trace</param>
        /// <param name="displayThisTraceOnly">By default reset the trend to one or insert the new trace. 
        /// To additionally trace add False but consider the filters should maybe be turned off too.</param>
        public void AddTrace(AFTrendPage.AFTrendTrace trace, bool displayThisTraceOnly)
        {
            //show the trend if hidden
            if (!afExpanderControl2.Expanded)
            {
                // Expanding the bottom panel first makes the added trace visible.
                afExpanderControl2.Expanded = true;
            }
            //show the trend and this trace
            afTrendPage1.AddTrace(trace, displayThisTraceOnly);
        }

        /// <summary>
        /// Clears all the traces from the trend.
        /// </summary>
        public void ClearTraces()
        {
            afTrendPage1.ClearTraces();
        }

        /// <summary>
        /// Add multiple traces to the current plot
        /// </summary>
        /// <param name="traces">these traces</param>
        /// <param name="displayTheseTracesOnly">To additionally trace add False but consider the filters should maybe be turned off too.</param>
        public void AddTraces(List<AFTrendPage.AFTrendTrace> traces, bool displayTheseTracesOnly)
        {
            //force display
            if (!afExpanderControl2.Expanded)
            {
                afExpanderControl2.Expanded = true;
            }
            afTrendPage1.AddTraces(traces, displayTheseTracesOnly);
        }

        public void PlotAttribute(AFAttribute attribute, bool displayThisTraceOnly)
        {

        }

        public AFDatabase GetCurrentDatabase()
        {
            return null;
        }
        #endregion

        private void AdjustToMinimumSize()
        {
            try
            {
                SaveInitializingState(true);
                SuspendLayout();
                try
                {
                    int panel1MinHeight = afExpanderControl1.Expanded ? afExpanderControl1.MinimumSize.Height : afExpanderControl1.CollapsedHeight;
                    int panel2MinHeight = afExpanderControl2.Expanded ? afExpanderControl2.MinimumSize.Height : afExpanderControl2.CollapsedHeight;

                    //set the height to a small value (like one digit over min)
                    Height = panel1MinHeight + panel2MinHeight + Top;

                }
                catch (Exception)
                {
                    //ignore it too
                }
            }
            catch (Exception)
            {
                //ignore it
            }
            finally
            {
                ResumeLayout();
                RestoreInitializingState();
            }
        }

        /// <summary>
        /// A collapsed expander counts with its CollapsedHeight, an expanded one with its minimum
        /// height. The minimum width is the wider expander, without scrollbar allowance. Errors are
        /// ignored, and the finally block always resumes layout and restores the initializing
        /// state.
        /// </summary>
        private void CheckMinimumSizes()
        {
            try
            {
                SaveInitializingState(true);
                SuspendLayout();
                try
                {
                    int panel1MinHeight = afExpanderControl1.Expanded ? afExpanderControl1.MinimumSize.Height : afExpanderControl1.CollapsedHeight;
                    int panel2MinHeight = afExpanderControl2.Expanded ? afExpanderControl2.MinimumSize.Height : afExpanderControl2.CollapsedHeight;
                    int maxWidth = Math.Max(afExpanderControl1.MinimumSize.Width, afExpanderControl2.MinimumSize.Width);
                    MinimumSize = new System.Drawing.Size(maxWidth, panel1MinHeight + panel2MinHeight);

                }
                catch (Exception)
                {
                    //ignore it too
                }
            }
            catch (Exception)
            {
                //ignore it
            }
            finally
            {
                ResumeLayout();
                RestoreInitializingState();
            }
        }

        /// <summary>
        /// Runs only when the top panel is expanded. The top gets whatever height the bottom panel
        /// does not use. Example: page height 600 with the bottom expanded at FullHeight 250 gives
        /// the top 350.
        /// </summary>
        private void UpdateTopHeight()
        {
            if (!afExpanderControl1.Expanded)
                return;
            try
            {
                SaveInitializingState(true);
                SuspendLayout();
                int panel2height = afExpanderControl2.Expanded ? afExpanderControl2.FullHeight : afExpanderControl2.CollapsedHeight;

                afExpanderControl1.Height = Height - panel2height;

            }
            catch (Exception)
            {
                //ignore it
            }
            finally
            {
                ResumeLayout();
                RestoreInitializingState();
            }



        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Order matters. The bottom panel is first placed under the top one, then the top
            // height is fitted, then minimum sizes, and the width last, once heights are known.
            CheckPlacement();
            UpdateTopHeight();
            CheckMinimumSizes();
            UpdateWidth = true;  //update the width after we know its height and such
        }

        protected override void ExecutePostProcessEvent()
        {
            base.ExecutePostProcessEvent();
            if (UpdateWidth)
            {
                // The flag is cleared before the refit, so a failed refit is not retried until the
                // next request.
                UpdateWidth = false;

                try
                {
                    //panel2 is the bottom one
                    int children_width = this.ClientSize.Width;
                    
                    // A visible vertical scrollbar takes its width from the children. Example:
                    // client width 500 with a 17-pixel scrollbar gives children 483.
                    if (VerticalScroll.Visible)
                    {
                        children_width -= SystemInformation.VerticalScrollBarWidth;
                    }
                    afExpanderControl1.Width = children_width;
                    afExpanderControl2.Width = children_width;

                }
                catch (Exception)
                {
                    //ignore it
                }
            }
        }

        /// <summary>
        /// Setting true also schedules the post-process event. Setting false only clears the flag.
        /// </summary>
        protected bool UpdateWidth
        {
            get { return mUpdateWidth; }
            set
            {
                mUpdateWidth = value;
                if (value)
                {
                    SetPostProcessEvent();
                }
            }
        }


        /// <summary>
        /// Stacks the bottom expander directly under the top one, with no gap or overlap. It reruns
        /// on every size change of either expander and on bottom expansion changes.
        /// </summary>
        private void CheckPlacement()
        {
            //panel2 is the bottom one
            afExpanderControl2.Top = afExpanderControl1.Bottom;

        }
        private void afExpanderControl1_ExpansionChanged(object sender, AFExpanderControl.ExpansionEventArgs e)
        {
            CheckPlacement();
        }


        private void afExpanderControl2_ExpansionChanged(object sender, AFExpanderControl.ExpansionEventArgs e)
        {
            CheckPlacement();
        }

        /// <summary>
        /// Shared by both expanders' SizeChanged events.
        /// </summary>
        private void afExpanderControl_SizeChanged(object sender, EventArgs e)
        {
            CheckPlacement();

        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AFTimeSeriesCombination));
            this.afExpanderControl2 = new AFExpanderControl();
            this.afTrendPage1 = new AFTrendPage();
            this.afExpanderControl1 = new AFExpanderControl();
            this.afViewControl1 = new AFViewControl();
            this.afExpanderControl2.SuspendLayout();
            this.afExpanderControl1.SuspendLayout();
            this.SuspendLayout();
            // 
            // afExpanderControl2
            // 
            resources.ApplyResources(this.afExpanderControl2, "afExpanderControl2");
            this.afExpanderControl2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.afExpanderControl2.Controls.Add(this.afTrendPage1);
            this.afExpanderControl2.Expanded = true;
            this.afExpanderControl2.Name = "afExpanderControl2";
            this.afExpanderControl2.Panel.Location = ((System.Drawing.Point)(resources.GetObject("afExpanderControl2.Panel.Location")));
            this.afExpanderControl2.Panel.Margin = ((System.Windows.Forms.Padding)(resources.GetObject("afExpanderControl2.Panel.Margin")));
            this.afExpanderControl2.Panel.Name = "Panel";
            this.afExpanderControl2.Panel.Size = ((System.Drawing.Size)(resources.GetObject("afExpanderControl2.Panel.Size")));
            this.afExpanderControl2.Panel.TabIndex = ((int)(resources.GetObject("afExpanderControl2.Panel.TabIndex")));
            this.afExpanderControl2.ShowSizingControl = true;
            this.afExpanderControl2.ExpansionChanged += new System.EventHandler<AFExpanderControl.ExpansionEventArgs>(this.afExpanderControl2_ExpansionChanged);
            this.afExpanderControl2.SizeChanged += new System.EventHandler(this.afExpanderControl_SizeChanged);
            // 
            // afTrendPage1
            // 
            resources.ApplyResources(this.afTrendPage1, "afTrendPage1");
            this.afTrendPage1.HelpContext = ((long)(0));
            this.afTrendPage1.Name = "afTrendPage1";
            // 
            // afExpanderControl1
            // 
            resources.ApplyResources(this.afExpanderControl1, "afExpanderControl1");
            this.afExpanderControl1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.afExpanderControl1.Controls.Add(this.afViewControl1);
            this.afExpanderControl1.Expanded = true;
            this.afExpanderControl1.Name = "afExpanderControl1";
            this.afExpanderControl1.Panel.Location = ((System.Drawing.Point)(resources.GetObject("afExpanderControl1.Panel.Location")));
            this.afExpanderControl1.Panel.Margin = ((System.Windows.Forms.Padding)(resources.GetObject("afExpanderControl1.Panel.Margin")));
            this.afExpanderControl1.Panel.Name = "Panel";
            this.afExpanderControl1.Panel.Size = ((System.Drawing.Size)(resources.GetObject("afExpanderControl1.Panel.Size")));
            this.afExpanderControl1.Panel.TabIndex = ((int)(resources.GetObject("afExpanderControl1.Panel.TabIndex")));
            this.afExpanderControl1.ShowSizingControl = true;
            this.afExpanderControl1.SizeChanged += new System.EventHandler(this.afExpanderControl_SizeChanged);
            // 
            // afViewControl1
            // 
            resources.ApplyResources(this.afViewControl1, "afViewControl1");
            this.afViewControl1.BackColor = System.Drawing.Color.Transparent;
            this.afViewControl1.DisplayPathLabel = false;
            this.afViewControl1.HelpContext = ((long)(0));
            this.afViewControl1.Name = "afViewControl1";
            // 
            // AFTimeSeriesCombination
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.afExpanderControl1);
            this.Controls.Add(this.afExpanderControl2);
            this.Name = "AFTimeSeriesCombination";
            this.afExpanderControl2.ResumeLayout(false);
            this.afExpanderControl1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
