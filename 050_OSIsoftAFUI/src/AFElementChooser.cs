/*
 * Modal dialog that shows a supplied list of AF elements and returns the one the user picks. The
 * constructor stores the list and an optional prompt, and ConstructorInitialize builds the
 * controls a single time. When the dialog opens, InitializeShowDialog loads the list into the view
 * control. Both the OK button and a double-click go through ValidateSelection. If an element is
 * selected, it is stored and the dialog closes with OK; otherwise an error is shown and the dialog
 * stays open.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using OSIsoft.AF;
using OSIsoft.AF.Asset;

namespace OSIsoft.AF.UI
{
    internal class AFElementChooser : AFFormBase
    {
        /// <summary>
        /// Guard flag so the designer controls are built at most once per instance.
        /// </summary>
        protected bool						mConstuctorInitialized;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnOK;
        private AFViewControl afViewControl;
        private System.Windows.Forms.Label label1;

        protected AFNamedCollectionList<AFElement> mAFElements = new AFNamedCollectionList<AFElement>();
        protected AFElement                 mAFElement = null;

        #region Constructor / Dispose Methods

        public AFElementChooser()
        {
            ConstructorInitialize();
        }

        public AFElementChooser(AFNamedCollectionList<AFElement> elements, string message)
        {
            // The list is stored before the controls are built; it is read only later, when
            // InitializeShowDialog runs.
            AFElements = elements;
            ConstructorInitialize();

            // With a null or empty message, label1 keeps the text applied from resources.
            if (!String.IsNullOrEmpty(message))
            {
                label1.Text = message;
            }
        }

        #endregion
        #region Protected Properties

        protected bool ConstuctorInitialized
        {
            get{return(mConstuctorInitialized);}
            set{mConstuctorInitialized = value;}
        } 

        #endregion

        #region Protected / Private Methods

        protected void ConstructorInitialize()
        {
            if (ConstuctorInitialized == false)
            {
                // The flag is set before the try block, so a later call does nothing even if the
                // first initialization threw; exceptions here are swallowed.
                ConstuctorInitialized = true;

                try
                {
                    //
                    // Required for Windows Form Designer support
                    //
                    InitializeComponent();
                    afViewControl.ShowPath= true;
                    SetDefaultRegistryKey();
                }
                catch (Exception)
                {
                }
            }
        }
        #endregion
        #region Public Members

        /// <summary>
        /// Stays null until ValidateSelection finds an AFElement in the view selection.
        /// </summary>
        public AFElement AFElement{get{return(mAFElement);}}

        #endregion
        #region Overrides

        protected override void InitializeShowDialog()
        {
            base.InitializeShowDialog();

            // Loads the element list into the view with no preselected object.
            afViewControl.AFSetObject(this.AFElements, null, /* SelectedObject = */ null, null);
        }

        #endregion
        #region Private Properties

        public AFNamedCollectionList<AFElement> AFElements
        {
            get { return (mAFElements); }
            set { mAFElements = value; }
        }
        #endregion

        #region Event Handlers

        protected void ValidateSelection()
        {
            mAFElement = afViewControl.AFSelection as AFElement;
            if (mAFElement != null)
            {
                DialogResult = DialogResult.OK;
            }
            else
            {
                // DialogResult.None keeps the modal form open after the OK click, so the user can
                // fix the selection.
                DialogResult = DialogResult.None;
                DisplayErrorMessage(null, Properties.Resources.ERR_MustSelectAnElement);
            }
        }

        private void btnOK_Click(object sender, System.EventArgs e)
        {
            // btnOK has no DialogResult of its own, so only ValidateSelection decides whether the
            // dialog closes; Cancel closes through btnCancel's DialogResult.
            ValidateSelection();
        }

        private void afViewControl_ItemDoubleClick(object sender, SelectionChangeEventArgs e)
        {
            ValidateSelection();
        }
        #endregion

        #region Component Designer generated code
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AFElementChooser));
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.afViewControl = new OSIsoft.AF.UI.AFViewControl();
            this.label1 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.CausesValidation = false;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnOK
            // 
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.Name = "btnOK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // afViewControl
            // 
            resources.ApplyResources(this.afViewControl, "afViewControl");
            this.afViewControl.BackColor = System.Drawing.Color.Transparent;
            this.afViewControl.DisplayPathLabel = false;
            this.afViewControl.HelpContext = 0;
            this.afViewControl.MultiSelect = false;
            this.afViewControl.Name = "afViewControl";
            this.afViewControl.ItemDoubleClick += new OSIsoft.AF.UI.ItemDoubleClickEventHandler(this.afViewControl_ItemDoubleClick);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // AFElementChooser
            // 
            this.AcceptButton = this.btnOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.Controls.Add(this.label1);
            this.Controls.Add(this.afViewControl);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AFElementChooser";
            this.ShowIcon = false;
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion

    }
}
