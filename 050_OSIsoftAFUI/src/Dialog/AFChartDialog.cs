/*
 * Shows a chart of a set of AF values in a dialog with a single close button. The AFValues
 * property reads and writes the embedded chart directly. StartTime and EndTime keep their own copy
 * of the last value set and also forward it to the chart. F1 help opens a fixed topic from the AF
 * help file.
 */
using OSIsoft.AF.Asset;
using OSIsoft.AF.UI.PropertyPage;
using System.ComponentModel;
using System.Windows.Forms;

namespace OSIsoft.AF.UI.Dialog
{
    /// <summary>
    /// Displays a dialog on a chart
    /// </summary>
    internal class AFChartDialog : AFFormBase
    {
        #region Windows Form Designer generated code

        /// <summary>
        /// Disposed in Dispose when it is not null.
        /// </summary>
        private IContainer components;
        private AFButton btnClose;
        AFChart afChart;

        public AFChartDialog()
        {
            // Creates the chart and the close button. The close button is both AcceptButton and
            // CancelButton with DialogResult Cancel, so Enter, Escape and a click all close the
            // dialog with Cancel.
            InitializeComponent();

            SetDefaultRegistryKey();
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false)]
        [Browsable(false)]
        public AFValues AFValues
        {
            get
            {
                // Read straight from the chart. StartTime and EndTime, by contrast, return their
                // own stored copy.
                return afChart.AFValues;
            }
            set
            {
                afChart.AFValues = value;
            }
        }

        /// <summary>
        /// Copy of the last value given to StartTime. The getter returns this copy rather than
        /// asking the chart.
        /// </summary>
        string mStartTime;

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false)]
        [Browsable(false)]
        public string StartTime
        {
            get
            {
                return mStartTime;
            }
            set
            {
                mStartTime = value;
                // Forwarded so the chart uses the same range the dialog reports.
                afChart.StartTime = value;
            }
        }

        string mEndTime;

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false)]
        [Browsable(false)]
        public string EndTime
        {
            get
            {
                return mEndTime;
            }
            set
            {
                mEndTime = value;
                afChart.EndTime = value;
            }
        }
        
        protected override void OnHelpRequested(HelpEventArgs hevent)
        {
            // The base method is not called, so no HelpRequested handlers run here.
            AFHelp.ShowHelpTopic("AF.chm", "GUID-6D68D8F6-E543-47D1-9E43-555881D35CE1.html");
            // Marks the help request as dealt with so no further default help handling follows.
            hevent.Handled = true;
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

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AFChartDialog));
            this.btnClose = new OSIsoft.AF.UI.AFButton();
            this.afChart = new OSIsoft.AF.UI.PropertyPage.AFChart();
            this.SuspendLayout();
            // 
            // btnClose
            // 
            resources.ApplyResources(this.btnClose, "btnClose");
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnClose.Name = "btnClose";
            this.btnClose.UseVisualStyleBackColor = true;
            // 
            // afChart
            // 
            resources.ApplyResources(this.afChart, "afChart");
            this.afChart.HelpContext = 0L;
            this.afChart.Name = "afChart";
            // 
            // AFChartDialog
            // 
            this.AcceptButton = this.btnClose;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnClose;
            this.Controls.Add(this.afChart);
            this.Controls.Add(this.btnClose);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AFChartDialog";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
    #endregion
}
