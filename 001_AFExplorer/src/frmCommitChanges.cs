/*
 * Modal dialog that asks whether to check in pending changes. Its four buttons close it with
 * DialogResult Yes (check in), No, Abort (undo) or Cancel, and Enter and Esc map to check-in and
 * cancel. A read-only text box shows the message. On load, the dialog switches to the dialog font
 * and rescales, lays the four buttons out centred in one row, widens itself when the last button
 * would stick out past the right edge, and finally puts focus on the first tab-stop control.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;

namespace AFExplorer
{
    /// <summary>
    /// Commit changes dialog.
    /// </summary>
    public class frmCommitChanges : System.Windows.Forms.Form
    {
        private System.ComponentModel.IContainer   components = null;
        private System.Windows.Forms.Button   btnCheckIn;
        private System.Windows.Forms.Button   btnNo;
        private System.Windows.Forms.Button   btnUndo;
        private System.Windows.Forms.Button   btnCancel;
        private System.Windows.Forms.TextBox   txtMessage;

        /// <summary>
        /// Initializes a new instance <see cref="frmCommitChanges" /> class.
        /// </summary>
        public frmCommitChanges()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Displays the help topic for this control.
        /// </summary>
        /// <param name="hevent"></param>
        protected override void OnHelpRequested( HelpEventArgs hevent )
        {
            OSIsoft.AF.UI.AFHelp.ShowHelpTopic( "AF.chm","GUID-175E649E-5DD5-4C12-B6D5-DDBE6DF87056.html" );
            hevent.Handled = true;
        }

        /// <summary>
        /// Walks the tab order from the start and returns the first control whose TabStop is set.
        /// It returns null when there is none, or when the walk throws.
        /// </summary>
        private Control GetFirstTabbedControl()
        {
            Control control = null;

            try {
                for ( control = this.GetNextControl( null,true ) ;
                    control != null ;
                    control = this.GetNextControl( control,true ) )
                {
                    if ( control.TabStop )
                    {
                        break;
                    }
                }
            }
            catch ( Exception )
            {
            }

            return control;
        }

        /// <summary>
        /// Restores focus to a control.
        /// </summary>
        /// <param name="control">control Object that Indicates the control to receive focus.</param>
        private void SetFocus(Control control)
        {
            // Any exception raised while setting focus is discarded, so a focus failure never
            // interrupts loading.
            try {
                if (control != null) {
                    control.Focus();
                }
            } catch ( Exception ) {
            }
        }

        /// <summary>
        /// Called when the form is initially loading.
        /// </summary>
        protected override void OnLoad( EventArgs e )
        {
            // The control is found before the try block, so the finally block can focus it even if
            // layout throws.
            Control firstTabbedControl = GetFirstTabbedControl();
            
            try {
                if ( !this.DesignMode ) {
                    this.Font = OSIsoft.AF.UI.DrawingHelper.GetDialogFont( this.Font );
                }
                // Autoscaling runs after the font change and before base.OnLoad, so the button
                // layout below uses the rescaled sizes.
                this.PerformAutoScale();
                base.OnLoad( e );

                System.Windows.Forms.Control[]	controls = { btnCheckIn, btnNo, btnUndo, btnCancel};
                OSIsoft.AF.UI.DrawingHelper.CenterAndLayout(controls, this.ClientSize.Width, false);
                // If the cancel button is off the edge of the form, widen the form by the offset and redo the layout
                if (btnCancel.Right > this.ClientSize.Width) {
                    // Example: Cancel's Right edge is at 410 and the client width is 400, so delta
                    // is 12, which is the 10 pixels of overflow plus a 2-pixel margin. The layout
                    // is then redone so the buttons are centred across the new width.
                    int delta = btnCancel.Right - this.ClientSize.Width + 2;
                    this.Width += delta;
                    OSIsoft.AF.UI.DrawingHelper.CenterAndLayout(controls, this.ClientSize.Width, false);
                }
            } finally {
                if ( firstTabbedControl != null ) {
                    SetFocus( firstTabbedControl );
                }
            }
        }

        /// <summary>
        /// Releases the unmanaged resources used by the System.Windows.Forms.Form
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing && (components != null) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmCommitChanges));
			this.btnCheckIn = new System.Windows.Forms.Button();
			this.btnNo = new System.Windows.Forms.Button();
			this.btnUndo = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.txtMessage = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// btnCheckIn
			// 
			resources.ApplyResources(this.btnCheckIn, "btnCheckIn");
			this.btnCheckIn.DialogResult = System.Windows.Forms.DialogResult.Yes;
			this.btnCheckIn.Name = "btnCheckIn";
			this.btnCheckIn.UseVisualStyleBackColor = true;
			// 
			// btnNo
			// 
			resources.ApplyResources(this.btnNo, "btnNo");
			this.btnNo.DialogResult = System.Windows.Forms.DialogResult.No;
			this.btnNo.Name = "btnNo";
			this.btnNo.UseVisualStyleBackColor = true;
			// 
			// btnUndo
			// 
			resources.ApplyResources(this.btnUndo, "btnUndo");
			this.btnUndo.DialogResult = System.Windows.Forms.DialogResult.Abort;
			this.btnUndo.Name = "btnUndo";
			this.btnUndo.UseVisualStyleBackColor = true;
			// 
			// btnCancel
			// 
			resources.ApplyResources(this.btnCancel, "btnCancel");
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			// 
			// txtMessage
			// 
			resources.ApplyResources(this.txtMessage, "txtMessage");
			this.txtMessage.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.txtMessage.Name = "txtMessage";
			this.txtMessage.ReadOnly = true;
			// 
			// frmCommitChanges
			// 
			this.AcceptButton = this.btnCheckIn;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnCancel;
			this.Controls.Add(this.txtMessage);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnUndo);
			this.Controls.Add(this.btnNo);
			this.Controls.Add(this.btnCheckIn);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmCommitChanges";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.ResumeLayout(false);
			this.PerformLayout();

        }
        #endregion
    }
}
