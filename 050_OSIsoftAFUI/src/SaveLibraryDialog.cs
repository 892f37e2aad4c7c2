/*
 * Prompts for a library name and creates an AF library from a given database, optionally replacing
 * a library of the same name and including elements. ShowDialog requires the database. It fills
 * the read-only database name and the description, and it suggests the database name when
 * LibraryName is empty. The OK handler ends with Retry when the name is taken and Replace is
 * unchecked, and ShowDialog reopens the form in a loop until some other result comes back.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.UI;
using System.Resources;
using System.Text;

namespace OSIsoft.AF.UI
{	
	/// <summary>
    /// Internal dialog box to save an AFLibrary
	/// </summary>
    internal class SaveLibraryDialog : AFDialogForm
    {
        #region Component Construction

        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.CheckBox chkReplace;
        private System.Windows.Forms.TextBox txtName;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox txtDatabase;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox txtDescription;
        private System.Windows.Forms.CheckBox chkIncludeElementsInLibrary;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private ToolTip toolTip;
        /// <summary>
        /// Trimmed library name; it is set through LibraryName and read back from the text box when
        /// OK is pressed.
        /// </summary>
        private string libraryName = string.Empty;
        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Constructor
        /// </summary>
        public SaveLibraryDialog()
        {
            InitializeComponent();

            SetDefaultRegistryKey();
            libraryName = string.Empty;
        }
        #endregion

        #region Methods

        /// <summary>
        /// Shows the modal dialog box.  The user is prompted for a library name for creating a library from the database.
        /// </summary>
        /// <param name="window">Parent window</param>
        /// <param name="database">Database to add library to</param>
        /// <returns>The dialog result</returns>
        [return: MarshalAs(UnmanagedType.I4)]
        public DialogResult ShowDialog(IWin32Window window, AFDatabase database)        
        {
            // A null database throws before any control is touched.
            if (database == null)
                throw new ArgumentNullException("database");

            // Store the database and show its name and description
            Database = database;
            txtDatabase.Text = database.Name;
            txtDescription.Text = database.Description;

            // Check if LibraryName is set
            txtName.Text = libraryName.Trim();

			// Initialize LibraryName when there's no existing value
			if (String.IsNullOrEmpty(txtName.Text))
			{
				txtName.Text = database.Name;
			}
            
			DialogResult dRes = DialogResult.Cancel;

            this.ActiveControl = txtName;

            // A Retry result from the OK handler closes the form, and this loop shows it again, so
            // a name clash returns the user to the dialog instead of ending it.
            do
            {
                dRes = base.ShowDialog(window); // this is the base form
            } while (dRes == DialogResult.Retry);

            return dRes;
        }

        /// <summary>
        /// Gets/Sets name of library to be created
        /// </summary>
        public string LibraryName
        {
            get
            {
                return libraryName;
            }
            // Trims the value; a null value throws from Trim.
            set
            {
                libraryName = value.Trim();
            }
        }

        /// <summary>
        /// Overridden: To perform adjustments of controls according to current font
        /// </summary>
        protected override void AdjustTheControlsForLocalization()
        {
            base.AdjustTheControlsForLocalization();

            if (AutoLayoutChildren == false)
                return;

            try
            {
                Initializing = true;
                this.SuspendLayout();

                // Passes the OK and Close buttons to DrawingHelper.LayoutFromHorizontalRight.
                // Failures are ignored, and finally always resumes layout and clears Initializing.
                DrawingHelper.LayoutFromHorizontalRight(new Control[] { btnOK, btnClose });
            }
            catch (Exception)
            {
            }
            finally
            {
                this.ResumeLayout();
                Initializing = false;
            }
        }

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
        #endregion
        
        #region Event Handlers

        private void btnOK_Click(object sender, System.EventArgs e)
        {
            // Order is important here, we need to clear out the existing library if required
            // then create the new library and set the description

            Cursor oldCursor = this.Cursor;
            // Starts as Retry, so the dialog reopens unless creation succeeds (OK) or throws
            // (Cancel).
            DialogResult dResult = DialogResult.Retry;
            try
            {
                this.Cursor = Cursors.WaitCursor;

                // fetch the name from dialog
                libraryName = txtName.Text.ToString().Trim();

                // get existing library handle, if one exists
                AFLibraries afLibraries = Database.PISystem.Libraries;
                AFLibrary existingLibrary = null;
                try
                {
                    // Any exception from the lookup is treated as meaning that no library of that
                    // name exists.
                    existingLibrary = afLibraries[libraryName];
                }
                catch (Exception)
                {
                }

                // An existing library with Replace unchecked only shows a message, and dResult
                // stays Retry. Otherwise any existing library is removed before Add, and the
                // description is written only when it differs from the text box under a
                // current-culture comparison.
                if ( ! chkReplace.Checked && (existingLibrary != null ))
                {
                    StringBuilder sb = new StringBuilder();
                    sb.AppendFormat(OSIsoft.AF.UI.Properties.Resources.MSG_LibraryAlreadyExists, libraryName);
                    MessageBox.Show(this, sb.ToString(), this.Text);
                }
                else
                {
                    // if a library handle exists, then replace library
                    if (existingLibrary != null)
                            afLibraries.Remove(existingLibrary);

                    // Create new library
                    existingLibrary = afLibraries.Add(Database, libraryName, chkIncludeElementsInLibrary.Checked);

                    // Set the library's description, if it has one.
                    if (!string.Equals(existingLibrary.Description, txtDescription.Text, System.StringComparison.CurrentCulture))
                        existingLibrary.Description = this.txtDescription.Text;

                    dResult = DialogResult.OK;
                }
            }
            catch (Exception ex)
            {
                // A failed removal, creation or description update is reported and the dialog
                // closes with Cancel; a library already removed before the failure is not put
                // back.
                DisplayErrorMessage(null, ex);
                dResult = DialogResult.Cancel;
            }
            finally
            {
                this.Cursor = oldCursor;
            }

            // Assigning DialogResult closes the modal form with that result, which the loop in
            // ShowDialog then checks.
            DialogResult = dResult;
        }

        /// <summary>
        /// Handles a click on the Help request.
        /// </summary>
        protected override void OnHelpRequested(HelpEventArgs hevent)
        {
            // Shows this dialog's help topic only if the base handler left the request unhandled,
            // then marks the request handled.
            base.OnHelpRequested(hevent);
            if (hevent.Handled)
            {
                return;
            }

            AFHelp.ShowHelpTopic("AF.chm", "GUID-31FDD3F1-E58F-4CD0-A6EE-9581E1C88BEE.html");
            hevent.Handled = true;
        }

        #endregion

        #region Component Designer generated code


        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SaveLibraryDialog));
            this.btnOK = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.txtName = new System.Windows.Forms.TextBox();
            this.chkReplace = new System.Windows.Forms.CheckBox();
            this.label2 = new System.Windows.Forms.Label();
            this.txtDatabase = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.txtDescription = new System.Windows.Forms.TextBox();
            this.chkIncludeElementsInLibrary = new System.Windows.Forms.CheckBox();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.SuspendLayout();
            // 
            // btnOK
            // 
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.Name = "btnOK";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnClose
            // 
            resources.ApplyResources(this.btnClose, "btnClose");
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnClose.Name = "btnClose";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // txtName
            // 
            resources.ApplyResources(this.txtName, "txtName");
            this.txtName.Name = "txtName";
            // 
            // chkReplace
            // 
            resources.ApplyResources(this.chkReplace, "chkReplace");
            this.chkReplace.Name = "chkReplace";
            this.toolTip.SetToolTip(this.chkReplace, resources.GetString("chkReplace.ToolTip"));
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // txtDatabase
            // 
            resources.ApplyResources(this.txtDatabase, "txtDatabase");
            this.txtDatabase.Name = "txtDatabase";
            this.txtDatabase.ReadOnly = true;
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // txtDescription
            // 
            resources.ApplyResources(this.txtDescription, "txtDescription");
            this.txtDescription.Name = "txtDescription";
            // 
            // chkIncludeElementsInLibrary
            // 
            resources.ApplyResources(this.chkIncludeElementsInLibrary, "chkIncludeElementsInLibrary");
            this.chkIncludeElementsInLibrary.Name = "chkIncludeElementsInLibrary";
            this.toolTip.SetToolTip(this.chkIncludeElementsInLibrary, resources.GetString("chkIncludeElementsInLibrary.ToolTip"));
            // 
            // SaveLibraryDialog
            // 
            this.AcceptButton = this.btnOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnClose;
            this.Controls.Add(this.txtDescription);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.txtDatabase);
            this.Controls.Add(this.chkIncludeElementsInLibrary);
            this.Controls.Add(this.chkReplace);
            this.Controls.Add(this.txtName);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnClose);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SaveLibraryDialog";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion	

    }
}
