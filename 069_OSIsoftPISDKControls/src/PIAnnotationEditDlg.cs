using System;
using System.Text;
using System.Data;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Reflection;
using PISDK;
using PISDKCommon;

namespace OSIsoft.PISDK.Controls
{
    #region PIAnnotationEditDlg class  
    ///<summary>
    ///The class implements a dialog interface to the PIAnnotation editor.
    ///</summary>
	[ComVisibleAttribute(true), GuidAttribute("FC9A6964-1608-4d04-ACE4-DF7459DE3013"),ClassInterface(ClassInterfaceType.AutoDual)]
    public class PIAnnotationEditDlg : System.Windows.Forms.Form
    {
        /// <summary>
        /// COM-visible with a fixed Guid and an AutoDual class interface. COM clients bind to that
        /// Guid and to the order of the public members, so neither should change.
        /// </summary>
        private System.Windows.Forms.Button okButton;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;
        /// <summary>
        /// Marks a close started by okButton_Click, so the Closing handler does not run the save
        /// check a second time.
        /// </summary>
        private bool isClosing = false;
        ///<summary>
        ///Event that is raised when the error occurs on the server
        ///</summary>
        [Description("This is used to report internal errors to the host.")]
		internal event ErrEventHandler errorEvent = null;

        // Text in the error reporting dialog, localized
        string errDlgTitle = "PI Annotation Editor Error";
        /// <summary>
        /// {0} receives the exception message.
        /// </summary>
        string saveErrText = "Save failed, error '{0}' occured. Do you still want to exit?";
        string saveChangesText = "There are unsaved changes, do you want to save them now?";
        string saveChangesTitle = "Confirm Save";
        PIAnnotationEditor piAnnEdit = null;

		///<summary>
		///This is a basic class constructor
		///</summary>
        public PIAnnotationEditDlg()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            // The localized strings replace the defaults above. ResourceManager.GetString returns
            // null for a missing key, and the default is then lost.
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager("OSIsoft.PISDK.Controls.StringResources", System.Reflection.Assembly.GetExecutingAssembly());
            this.errDlgTitle = resources.GetString("AEErrorTitle");
            this.saveErrText = resources.GetString("AESaveErrTxt");
            this.saveChangesText = resources.GetString("AESaveChangesTxt");
            this.saveChangesTitle = resources.GetString("AESaveChangesTitle");


        }
        #region Windows Form Designer generated code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
        }
        
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PIAnnotationEditDlg));
            this.okButton = new System.Windows.Forms.Button();
            this.piAnnEdit = new OSIsoft.PISDK.Controls.PIAnnotationEditor();
            this.SuspendLayout();
            // 
            // okButton
            // 
            resources.ApplyResources(this.okButton, "okButton");
            this.okButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.okButton.Name = "okButton";
            this.okButton.Click += new System.EventHandler(this.okButton_Click);
            // 
            // piAnnEdit
            // 
            resources.ApplyResources(this.piAnnEdit, "piAnnEdit");
            this.piAnnEdit.MergeConstants = global::PISDK.DataMergeConstants.mcEnableOverwriteEvents | global::PISDK.DataMergeConstants.mcEnableReplaceDuplicates;
            this.piAnnEdit.Name = "piAnnEdit";
            this.piAnnEdit.errorEvent += new OSIsoft.PISDK.Controls.ErrEventHandler(this.piAnnEdit_errorEvent);
            // 
            // PIAnnotationEditDlg
            // 
            resources.ApplyResources(this, "$this");
            this.CancelButton = this.okButton;
            this.Controls.Add(this.piAnnEdit);
            this.Controls.Add(this.okButton);
            this.Name = "PIAnnotationEditDlg";
            this.Load += new System.EventHandler(this.PIAnnotationEditDlg_Load);
            this.Activated += new System.EventHandler(this.PIAnnotationEditDlg_Activated);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.PIAnnotationEditDlg_Closing);
            this.ResumeLayout(false);

        }
        #endregion

        ///<summary>
        ///The read-only mode setting
        ///</summary>
        [DefaultValue(false)]
        [Description("Sets or get the read-only mode")]
		public bool ReadOnly
        {
			// Every property only forwards to the embedded editor; the dialog keeps no copy of its
			// own.
			set { piAnnEdit.ReadOnly = value; }
			get { return(piAnnEdit.ReadOnly);}
        }
        ///<summary>
        ///Object of the PIValue type that is "parent" of the annotations currently viewed/edited
        ///</summary>
        [DefaultValue((object)null)]
        [Description("Sets or get the PIValue object whose annotations will be viewed/edited")]
        public PIValue CurrentValue
        {
            set { piAnnEdit.CurrentValue = value; }
            get {return(piAnnEdit.CurrentValue); }
        }
        ///<summary>
        ///Defines if the user can navigate to the PIValue object(s) that have annotations or not
        ///</summary>
        [DefaultValue(false)]
        [Description("Enables/disables the navigation features, such as next/prev event and tagserach")]
        public bool AllowNavigation
        {
            set { piAnnEdit.AllowNavigation = value; }
            get { return (piAnnEdit.AllowNavigation); }
        }
        ///<summary>
        ///Defines if the Value should be updated when the annotation is changed or not
        ///</summary>
        [DefaultValue(true)]
        [Description("Determines if the changes in the annotations should be commited to the archive")]
        public bool UpdateArchValue
        {
            set { piAnnEdit.UpdateArchValue = value; }
            get { return (piAnnEdit.UpdateArchValue); }
        }
        ///<summary>
        ///Return TRUE if the user has made changes in the PIAnnotations
        ///</summary>
        [DefaultValue(true)]
        [Description("Gets a value that indicates if any changes were made to the PIAnnotations")]
        public bool DataChanged
        {
            get { return (piAnnEdit.DataChanged); }
        }
        ///<summary>
        ///Gets and sets the reference to the object that determines PIPoint
        ///</summary>
        [DefaultValue((object)null)]
        [Description("Sets of sets the object that resolves to PIPoint object.")]
        public object PITag
        {
            set { piAnnEdit.PITag = value; }
            get { return (piAnnEdit.PITag); }
        }
        ///<summary>
        ///Gets and sets an abstract reference to the collection of PIAnnotations for a given PIValue
        ///</summary>
        [DefaultValue((object)null)]
        [Description("An alternative method to define the logical event. This property should be used only for new values")]
        public object Annotations
        {
            set { piAnnEdit.Annotations = value; }
            get { return (piAnnEdit.Annotations); }
        }
        ///<summary>
        ///Gets and sets the data merge constants to be used for annotation writing
        ///</summary>
        [DefaultValue(DataMergeConstants.mcNoMerge)]
        [Description("Gets or sets the value that determines how to merge the events when updating data")]
        public DataMergeConstants MergeConstants
        {
            set { piAnnEdit.MergeConstants = value; }
            get { return (piAnnEdit.MergeConstants); }
        }
        ///<summary>
        ///Gets and sets the flag that determines the 'type' of PIAnnotation collection object
        ///</summary>
        [DefaultValue(true)]
        [Description("Determines if all annotations have to be 'old style' variants instead of PIAnnotations")]
        public bool IsOldStyle
        {
            set { piAnnEdit.IsOldStyle = value; }
            get { return (piAnnEdit.IsOldStyle); }
        }

        ///<summary>
        ///Gets or sets the flag that determines whether all date/times are expected/displayed
        ///based on the PI Server Time Zone
        ///</summary>
        [DefaultValue(false)]
        [Description("Gets or sets the value that determines all date/times are based on server timezone")]
		public bool UseServerTime
        {
            set { piAnnEdit.UseServerTime = value; }
            get { return (piAnnEdit.UseServerTime); }
        }

		private void PIAnnotationEditDlg_Load(object sender, System.EventArgs e)
		{
            
		}
        // The DialogResult reports whether the changes were saved or canceled,
        // instead of always assuming OK.
        private void okButton_Click(object sender, System.EventArgs e)
        {
            // The only button is also the form's CancelButton, so Esc ends up here as well. A
            // clean editor closes with OK.
            bool doSave = true;

            if (piAnnEdit.IsDirty)
            {
                // With UpdateArchValue set, the user is asked first, and No closes with Cancel
                // without saving. Without it, changes are saved without asking.
                if (piAnnEdit.UpdateArchValue)
                {
                    doSave = false;
                    if(MessageBox.Show(this, saveChangesText, saveChangesTitle, MessageBoxButtons.YesNo) == DialogResult.Yes)
                        doSave = true;
                }
                if (doSave)
                {
                    try
                    {
                        piAnnEdit.SaveChanges();
                        doSave = true;
                    }
                    catch (Exception ex)
                    {
                        // If the save fails, No keeps the dialog open and Yes goes on to close.
                        if (MessageBox.Show(this, string.Format(saveErrText, ex.Message), errDlgTitle, MessageBoxButtons.YesNo) == DialogResult.No)
                        {
                            if (e is CancelEventArgs)
                                ((CancelEventArgs)e).Cancel = true;
                            return; // user decided to not cancel the session
                        }
                    }
                }
            }

            this.DialogResult = doSave?DialogResult.OK:DialogResult.Cancel;
			// Set before Close so the Closing handler knows the check has already run.
			isClosing = true;
            this.Close();
        }

        private void PIAnnotationEditDlg_Activated(object sender, System.EventArgs e)
        {
            // Keeps keyboard input going to the editor whenever the dialog is activated.
            piAnnEdit.Focus();
        }

        private void piAnnEdit_errorEvent(object sender, ErrEventArgs e)
        {
            // Errors go to the host's subscriber if there is one; otherwise they are shown in a
            // message box.
            if(errorEvent!= null)
            {
                errorEvent(this, e);
            } 
            else
            {
                MessageBox.Show(this, e.sender + ", " + e.message + ", Err=" + e.errCode.ToString(), errDlgTitle);
            }
        }

        private void PIAnnotationEditDlg_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // A close through the window's close box or the system menu bypasses the button, so
            // the save check runs here.
            if (!isClosing) // we need to scan the data before user going away ...!
                okButton_Click(sender, e);
            // Reset so the next close of a reused dialog runs the check again.
            isClosing = false;
        }
    }

    #endregion
}
