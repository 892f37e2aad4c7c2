/*
 * Builds a fixed-border dialog of two labelled PIDateTimePicker boxes with OK and Cancel buttons.
 * The constructor lays the controls out, turns on PITimeMode, then fills the boxes. The public
 * picker fields let the caller read the values back.
 */
using System;
using System.Windows.Forms;

namespace OSIsoft.PB.TimeRangeCtrl
{
    /// <summary>
    /// Asks for a new start and end of the display range, as clock times or in the time server's
    /// syntax ("*-8h", "*"). The boxes start with the host's time strings; the caller reads them
    /// back with GetValue and Text after OK.
    /// </summary>
    public class ChangeDRDlg : System.Windows.Forms.Form
    {
        public ChangeDRDlg(string sStart, string sEnd, PBObjLib.Display pDisplay, bool bIsAV)
        {
            InitializeComponent();
            fromCombo.PITimeMode = true;
            toCombo.PITimeMode = true;
            fromCombo.Text = sStart;
            toCombo.Text = sEnd;
        }

        /// <summary>
        /// AcceptButton and CancelButton make Enter and Escape close the dialog with OK or Cancel.
        /// </summary>
        private void InitializeComponent()
        {
            this.labFrom = new System.Windows.Forms.Label();
            this.labTo = new System.Windows.Forms.Label();
            this.fromCombo = new PIDateTimePicker();
            this.toCombo = new PIDateTimePicker();
            this.butOk = new System.Windows.Forms.Button();
            this.butCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // labFrom
            // 
            this.labFrom.Location = new System.Drawing.Point(12, 15);
            this.labFrom.Name = "labFrom";
            this.labFrom.Size = new System.Drawing.Size(70, 20);
            this.labFrom.Text = "Start time:";
            // 
            // labTo
            // 
            this.labTo.Location = new System.Drawing.Point(12, 45);
            this.labTo.Name = "labTo";
            this.labTo.Size = new System.Drawing.Size(70, 20);
            this.labTo.Text = "End time:";
            // 
            // fromCombo
            // 
            this.fromCombo.Location = new System.Drawing.Point(88, 12);
            this.fromCombo.Name = "fromCombo";
            this.fromCombo.Size = new System.Drawing.Size(180, 21);
            this.fromCombo.TabIndex = 0;
            // 
            // toCombo
            // 
            this.toCombo.Location = new System.Drawing.Point(88, 42);
            this.toCombo.Name = "toCombo";
            this.toCombo.Size = new System.Drawing.Size(180, 21);
            this.toCombo.TabIndex = 1;
            // 
            // butOk
            // 
            this.butOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.butOk.Location = new System.Drawing.Point(112, 78);
            this.butOk.Name = "butOk";
            this.butOk.Size = new System.Drawing.Size(75, 23);
            this.butOk.TabIndex = 2;
            this.butOk.Text = "OK";
            // 
            // butCancel
            // 
            this.butCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.butCancel.Location = new System.Drawing.Point(193, 78);
            this.butCancel.Name = "butCancel";
            this.butCancel.Size = new System.Drawing.Size(75, 23);
            this.butCancel.TabIndex = 3;
            this.butCancel.Text = "Cancel";
            // 
            // ChangeDRDlg
            // 
            this.AcceptButton = this.butOk;
            this.CancelButton = this.butCancel;
            this.ClientSize = new System.Drawing.Size(280, 113);
            this.Controls.Add(this.labFrom);
            this.Controls.Add(this.labTo);
            this.Controls.Add(this.fromCombo);
            this.Controls.Add(this.toCombo);
            this.Controls.Add(this.butOk);
            this.Controls.Add(this.butCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ChangeDRDlg";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Display Time Range";
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Label labFrom;
        private System.Windows.Forms.Label labTo;
        public PIDateTimePicker fromCombo;
        public PIDateTimePicker toCombo;
        private System.Windows.Forms.Button butOk;
        private System.Windows.Forms.Button butCancel;
    }
}
