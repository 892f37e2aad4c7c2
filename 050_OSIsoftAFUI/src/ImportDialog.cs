/*
 * Lets the user pick an XML file and import it into the system that owns a given target object,
 * turning the option checkboxes into import mode flags. ShowDialog(window, afobject, afcontext)
 * builds a suggested file name from the target, places it in the remembered import/export
 * directory and stores the target and context. The OK handler turns the checkbox states into mode,
 * checks that the file exists, hides this dialog and runs ImportOperation under a progress dialog.
 * ImportOperation finds the PISystem, may check in the target's database, and passes the file to
 * ImportXml. The remembered directory is static, so all instances share it, and it is persisted
 * through UserSettings.
 */
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using System;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml;

namespace OSIsoft.AF.UI
{
    internal class ImportDialog : AFFormBase
    {
        #region Private Members

        /// <summary>
        /// Cached backing value for ImportExportDirectory; because it is static, a directory chosen
        /// in one dialog is where the next one starts.
        /// </summary>
        static internal string importExportDirectory;

        private string filePath;
        /// <summary>
        /// Import flags; btnOK_Click rebuilds this from the checkboxes before every import, and
        /// ImportOperation reads the value it sets.
        /// </summary>
        private PIImportMode mode = PIImportMode.AllowCreate | PIImportMode.AllowUpdate | PIImportMode.AutoCreate;
        /// <summary>
        /// Target of the import, set by ShowDialog; it is passed to ImportXml and used to find the
        /// PISystem and the database.
        /// </summary>
        private object afobject;
        /// <summary>
        /// Used to find the PISystem when afobject yields none; for template collections it may
        /// also be a Type that names the suggested file.
        /// </summary>
        private object afcontext;

        private ImageList mImageList;

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.TextBox txtFileName;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button btnFile;
        private System.Windows.Forms.CheckBox btnAutoCheckIn;
        private System.Windows.Forms.CheckBox btnAllowUpdate;
        private System.Windows.Forms.GroupBox gbOptions;
        private System.Windows.Forms.CheckBox btnAllowCreate;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.CheckBox btnContinueOnError;
        private System.Windows.Forms.CheckBox btnCreateConfig;
        private System.Windows.Forms.CheckBox btnPreserveUniqueIDs;
        private System.Windows.Forms.CheckBox btnDisableNewAnalysesNotifications;

        #endregion

        /// <summary>
        /// Resolves a usable directory in stages: the cached value, then the stored registry value,
        /// then the user's Documents folder if the result is still empty or no longer exists on
        /// disk.
        /// </summary>
        static internal string ImportExportDirectory
        {
            get
            {
                if (String.IsNullOrEmpty(importExportDirectory))
                {
                    // immediately load the stored registry value
                    importExportDirectory = UserSettings.GetRegistryString("ImportExport", "Directory", "");
                }
                
                // if still empty or the directory is not valid, default to the user's Documents directory
                if (String.IsNullOrEmpty(importExportDirectory) || !System.IO.Directory.Exists(importExportDirectory))
                {
                    importExportDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                }

                return importExportDirectory;
            }
            set
            {
                // Writes only on a real change, so assigning the same path again does not touch
                // the registry; a null cache always takes the new value.
                if (importExportDirectory == null || !String.Equals(importExportDirectory, value, StringComparison.Ordinal))
                {
                    // An empty or null value clears only the cache, so the next get reloads the
                    // registry value stored earlier.
                    importExportDirectory = value;

                    // only store the value in the registry if non-empty
                    if (!String.IsNullOrEmpty(value))
                    {
                        UserSettings.SaveRegistryString("ImportExport", "Directory", value);
                    }
                }
            }
        }

        public ImportDialog()
        {
            InitializeComponent();
            SetDefaultRegistryKey();
            // The resource bitmap is cut into 14x14 images with magenta as transparent; the image
            // at index 4 of that strip becomes the browse button's only content, since its text is
            // cleared.
            mImageList = new ImageList();
            mImageList.ColorDepth = ColorDepth.Depth8Bit;
            mImageList.ImageSize = new System.Drawing.Size(14, 14);
            mImageList.TransparentColor = System.Drawing.Color.Magenta;

            System.Drawing.Bitmap bitmap = Properties.Resources.afimageSmallButton;
            mImageList.Images.AddStrip(bitmap);

            btnFile.Text = string.Empty;
            btnFile.ImageList = mImageList;
            btnFile.ImageIndex = 4;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Only sets the flag; ExecutePostProcessEvent later runs CheckComboLayout and clears
            // the flag.
            CheckTheComboLayout = true;
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            CheckTheComboLayout = true;
        }

        protected override void AdjustTheControlsForLocalization()
        {
            base.AdjustTheControlsForLocalization();
            if (!AutoLayoutChildren)
                return;

            try
            {
                // Initializing and the suspended layout bracket the move; finally restores both
                // even if the calculation throws, and any exception is swallowed.
                Initializing = true;
                SuspendLayout();

                // Adjust the OK button's left if the Cancel button had been moved left and would cover up the OK button (when displayed in another locale)
                int desiredOkLeft = btnCancel.Left - btnCancel.Margin.Left - btnOK.Margin.Right - btnOK.Width;
                // Example: Cancel at Left 200 with a left margin of 3, an OK right margin of 3 and
                // an OK width of 75 gives 200-3-3-75 = 119; a result below zero is clamped to 0.
                btnOK.Left = desiredOkLeft >= 0 ? desiredOkLeft : 0; // guard against a negative Left value...negative values are ignored
            }
            catch (Exception) // we don't care if this didn't work
            {
            }
            finally
            {
                ResumeLayout();
                Initializing = false;
            }
        }

        /// <summary>
        /// Called to indicate that this dialog needs to do an additional localization layout check on some of its internal controls.
        /// </summary>
        private bool CheckTheComboLayout { get; set; }

        /// <summary>
        /// Performs a layout check/fix for the dialog's internal controls which have been localized.
        /// </summary>
        protected void CheckComboLayout()
        {
            DrawingHelper.FixParentOverlap(new Control[] { btnAllowCreate, btnCreateConfig });
        }

        protected override void ExecutePostProcessEvent()
        {
            base.ExecutePostProcessEvent();

            // Clearing the flag before the fix means the check runs once per pending request,
            // however many load or resize events set the flag.
            if (CheckTheComboLayout)
            {
                CheckTheComboLayout = false;
                CheckComboLayout();
            }
        }

        /// <summary>
        /// Copied to the ProgressDialog in btnOK_Click.
        /// </summary>
        public bool ShowContinueMessageOnError
        {
            get;
            set;
        }
        
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                if (btnFile != null)
                    btnFile.ImageList = null;

                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// This overload sets afobject, afcontext and the suggested path that btnOK_Click and
        /// ImportOperation read; OK starts enabled only if the suggested file already exists.
        /// </summary>
        public DialogResult ShowDialog(IWin32Window window, object afobject, object afcontext)
        {
            string name = string.Empty;

            if (afobject is OSIsoft.AF.Asset.AFElementTemplates || afobject is AFNamedCollectionList<OSIsoft.AF.Asset.AFElementTemplate>)
            {
                // For template collections, a Type context supplies the plural name of that
                // template type; otherwise the object's own name is used.
                if (afcontext is Type)
                {
                    name = AFHelper.GetName(AFHelper.GetPluralTemplateTypeIdentity(afcontext as Type));
                }
                else
                    name = AFHelper.GetName(afobject);
            }
            else
            {
                name = AFHelper.GetName(afobject);
            }

            AFSearchBase asb = afobject as AFSearchBase;
            // A search object with non-empty text names the file after that text instead.
            if (asb != null && !String.IsNullOrEmpty(asb.Text))
            {
                name = asb.Text;
            }

            // remove invalid file name characters if any & save the suggested file name in the file path field
            char[] invalidChars = Path.GetInvalidFileNameChars();

            // Each invalid character becomes an underscore, so a name "a/b" suggests "a_b.xml" in
            // the import directory.
            if (name.IndexOfAny(invalidChars) >= 0)
            {
                foreach (char c in invalidChars)
                {
                    name = name.Replace(c, '_');
                }
            }

            filePath = Path.Combine(ImportExportDirectory, name + ".xml");
            txtFileName.Text = filePath;

            this.afobject = afobject;
            this.afcontext = afcontext;
            btnOK.Enabled = File.Exists(filePath);
            return ShowDialog(window);
        }

        #region Event Handlers

        private void btnFile_Click(object sender, EventArgs e)
        {
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.Filter = Properties.Resources.FMT_DefaultXMLFilter;
            dlg.FilterIndex = 1;

            // verify the last used directory still exists (if we can get it from the filepath text)
            try
            {
                string usedDir = txtFileName.Text;

                // Walks up the parent folders until one exists, so C:\Data\Old\x.xml falls back to
                // C:\Data when Old is gone; past a root GetDirectoryName returns null, which ends
                // the loop, and the setter then clears only the cache so the getter falls back to
                // the registry or Documents.
                while(!String.IsNullOrEmpty(usedDir) && !Directory.Exists(usedDir))
                {
                    usedDir = System.IO.Path.GetDirectoryName(usedDir);
                }

                ImportExportDirectory = usedDir;
            }
            catch (Exception) // if we can't do this, the static ImportExportDirectory will still be set to something valid
            {
            }

            dlg.InitialDirectory = ImportExportDirectory;

            // A chosen file replaces the path text, which also re-runs the TextChanged check on
            // OK, and becomes the remembered directory; Cancel leaves both unchanged.
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                filePath = dlg.FileName;
                txtFileName.Text = dlg.FileName;
                ImportExportDirectory = Path.GetDirectoryName(filePath);
            }
            dlg.Dispose();
        }

        private void btnAllowCreateOrAutoCheckIn_CheckedChanged(object sender, EventArgs e)
        {
            // Preserve unique IDs is offered only while both Allow create and Auto check-in are
            // checked, and it is unchecked whenever it is disabled, so btnOK_Click never adds that
            // flag without both.
            btnPreserveUniqueIDs.Enabled = btnAllowCreate.Checked && btnAutoCheckIn.Checked;
            if (!btnPreserveUniqueIDs.Enabled)
                btnPreserveUniqueIDs.Checked = false;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            ProgressDialog progdlg = null;
            try
            {
                progdlg = new ProgressDialog();
                progdlg.ShowContinueMessageOnError = ShowContinueMessageOnError;
                // Create alone also adds AutoCreate, update alone is just AllowUpdate, and neither
                // gives 0; the remaining boxes OR in their own flags, so update plus check-in
                // without create gives AllowUpdate | CheckIn.
                if (btnAllowCreate.Checked && btnAllowUpdate.Checked)
                {
                    mode = PIImportMode.AllowCreate | PIImportMode.AllowUpdate | PIImportMode.AutoCreate;
                }
                else if (btnAllowCreate.Checked)
                {
                    mode = PIImportMode.AllowCreate | PIImportMode.AutoCreate;
                }
                else if (btnAllowUpdate.Checked)
                {
                    mode = PIImportMode.AllowUpdate;
                }
                else
                {
                    mode = 0;
                }

                if (btnAutoCheckIn.Checked)
                    mode |= PIImportMode.CheckIn;

                if (btnCreateConfig.Checked)
                    mode |= PIImportMode.CreateConfig;

                if (btnPreserveUniqueIDs.Checked)
                    mode |= PIImportMode.PreserveUniqueIDs;

                if (btnDisableNewAnalysesNotifications.Checked)
                    mode |= PIImportMode.DisableNewAnalysesNotifications;

                filePath = txtFileName.Text;

                // The text may have been edited to name a missing file; the import stops here
                // after the message.
                if (!File.Exists(filePath))
                {
                    MessageBox.Show(string.Format(System.Globalization.CultureInfo.CurrentCulture, Properties.Resources.ERR_FileNotFound, filePath));
                    return;
                }

                ImportExportDirectory = Path.GetDirectoryName(filePath);

                // ImportOperation is handed to the progress dialog as its operation, with a null
                // parameter.
                this.Hide();
                progdlg.ShowDialog(this, this.Text, new ProgressDialog.DoOperation(ImportOperation), null);
            }
            finally
            {
                // The progress dialog is disposed on every path, including the early return for a
                // missing file.
                if (progdlg != null)
                    progdlg.Dispose();
            }
        }

        private void ImportOperation(EventHandler<AFProgressEventArgs> handler, object param)
        {
            PISystem piSys = AFHelper.GetPISystem(afobject);

            // The context is tried only when the target gives no PISystem; if neither gives one,
            // nothing is imported.
            if (piSys == null)
                piSys = AFHelper.GetPISystem(afcontext);
            
            if (piSys != null)
            {
                try
                {
                    // Events stay off for the whole import; the finally block turns them back on
                    // and raises the import event even if ImportXml throws.
                    if (AFOperations.DisableEventsDuringImport == true)
                    {
                        piSys.EventsEnabled = false;
                    }

                    if ((mode & PIImportMode.CheckIn) == PIImportMode.CheckIn)
                    {
                        // With CheckIn set, objects that this thread has checked out in the
                        // target's database are checked in before the import starts.
                        AFDatabase database = AFHelper.GetDatabase(afobject);
                        if (database != null)
                        {
                            database.CheckIn(AFCheckedOutMode.ObjectsCheckedOutThisThread);
                        }
                    }

                    using (StreamReader rdr = new StreamReader(filePath))
                    {
                        XmlTextReader xtr = new XmlTextReader(rdr);
                        // With no XmlResolver, external resources that the file refers to are not
                        // resolved.
                        xtr.XmlResolver = null;
                        piSys.ImportXml(afobject, mode, xtr, handler);
                    }
                }
                finally
                {
                    if (AFOperations.DisableEventsDuringImport == true)
                    {
                        piSys.EventsEnabled = true;

                        AFOperations.AFControlEventManager.RaiseImportEvent(this);
                    }
                }
            }
        }

        private void txtFileName_TextChanged(object sender, EventArgs e)
        {
            try
            {
                filePath = txtFileName.Text;
                // OK is enabled only while the typed path names an existing file; any error here
                // disables it.
                btnOK.Enabled = File.Exists(filePath);
            }
            catch
            {
                btnOK.Enabled = false;
            }
        }

        #endregion        

        protected override void OnHelpRequested(HelpEventArgs hevent)
        {
            base.OnHelpRequested(hevent);
            if (hevent.Handled) return;

            AFHelp.ShowHelpTopic("AF.chm", "GUID-8A58A015-31AB-4BD1-827D-00134C093285.html");
            hevent.Handled = true;
        }

        /// <summary>
        /// Allow create, Allow update, Auto check-in and Disable new analyses notifications start
        /// checked, while Preserve unique IDs starts unchecked; Allow create and Auto check-in
        /// share the handler that gates Preserve unique IDs.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ImportDialog));
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.txtFileName = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.btnFile = new System.Windows.Forms.Button();
            this.btnAutoCheckIn = new System.Windows.Forms.CheckBox();
            this.btnAllowUpdate = new System.Windows.Forms.CheckBox();
            this.gbOptions = new System.Windows.Forms.GroupBox();
            this.btnDisableNewAnalysesNotifications = new System.Windows.Forms.CheckBox();
            this.btnPreserveUniqueIDs = new System.Windows.Forms.CheckBox();
            this.btnCreateConfig = new System.Windows.Forms.CheckBox();
            this.btnAllowCreate = new System.Windows.Forms.CheckBox();
            this.btnContinueOnError = new System.Windows.Forms.CheckBox();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.gbOptions.SuspendLayout();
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
            this.btnOK.CausesValidation = false;
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Name = "btnOK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // txtFileName
            // 
            this.txtFileName.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.txtFileName.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.FileSystem;
            resources.ApplyResources(this.txtFileName, "txtFileName");
            this.txtFileName.Name = "txtFileName";
            this.txtFileName.TextChanged += new System.EventHandler(this.txtFileName_TextChanged);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // btnFile
            // 
            resources.ApplyResources(this.btnFile, "btnFile");
            this.btnFile.Name = "btnFile";
            this.toolTip1.SetToolTip(this.btnFile, resources.GetString("btnFile.ToolTip"));
            this.btnFile.UseVisualStyleBackColor = true;
            this.btnFile.Click += new System.EventHandler(this.btnFile_Click);
            // 
            // btnAutoCheckIn
            // 
            resources.ApplyResources(this.btnAutoCheckIn, "btnAutoCheckIn");
            this.btnAutoCheckIn.Checked = true;
            this.btnAutoCheckIn.CheckState = System.Windows.Forms.CheckState.Checked;
            this.btnAutoCheckIn.Name = "btnAutoCheckIn";
            this.toolTip1.SetToolTip(this.btnAutoCheckIn, resources.GetString("btnAutoCheckIn.ToolTip"));
            this.btnAutoCheckIn.UseVisualStyleBackColor = true;
            this.btnAutoCheckIn.CheckedChanged += new System.EventHandler(this.btnAllowCreateOrAutoCheckIn_CheckedChanged);
            // 
            // btnAllowUpdate
            // 
            resources.ApplyResources(this.btnAllowUpdate, "btnAllowUpdate");
            this.btnAllowUpdate.Checked = true;
            this.btnAllowUpdate.CheckState = System.Windows.Forms.CheckState.Checked;
            this.btnAllowUpdate.Name = "btnAllowUpdate";
            this.toolTip1.SetToolTip(this.btnAllowUpdate, resources.GetString("btnAllowUpdate.ToolTip"));
            this.btnAllowUpdate.UseVisualStyleBackColor = true;
            // 
            // gbOptions
            // 
            this.gbOptions.Controls.Add(this.btnDisableNewAnalysesNotifications);
            this.gbOptions.Controls.Add(this.btnPreserveUniqueIDs);
            this.gbOptions.Controls.Add(this.btnCreateConfig);
            this.gbOptions.Controls.Add(this.btnAllowCreate);
            this.gbOptions.Controls.Add(this.btnAllowUpdate);
            this.gbOptions.Controls.Add(this.btnContinueOnError);
            this.gbOptions.Controls.Add(this.btnAutoCheckIn);
            resources.ApplyResources(this.gbOptions, "gbOptions");
            this.gbOptions.Name = "gbOptions";
            this.gbOptions.TabStop = false;
            // 
            // btnDisableNewAnalysesNotifications
            // 
            resources.ApplyResources(this.btnDisableNewAnalysesNotifications, "btnDisableNewAnalysesNotifications");
            this.btnDisableNewAnalysesNotifications.Checked = true;
            this.btnDisableNewAnalysesNotifications.CheckState = System.Windows.Forms.CheckState.Checked;
            this.btnDisableNewAnalysesNotifications.Name = "btnDisableNewAnalysesNotifications";
            this.toolTip1.SetToolTip(this.btnDisableNewAnalysesNotifications, resources.GetString("btnDisableNewAnalysesNotifications.ToolTip"));
            this.btnDisableNewAnalysesNotifications.UseVisualStyleBackColor = true;
            // 
            // btnPreserveUniqueIDs
            // 
            resources.ApplyResources(this.btnPreserveUniqueIDs, "btnPreserveUniqueIDs");
            this.btnPreserveUniqueIDs.Name = "btnPreserveUniqueIDs";
            this.toolTip1.SetToolTip(this.btnPreserveUniqueIDs, resources.GetString("btnPreserveUniqueIDs.ToolTip"));
            this.btnPreserveUniqueIDs.UseVisualStyleBackColor = true;
            // 
            // btnCreateConfig
            // 
            resources.ApplyResources(this.btnCreateConfig, "btnCreateConfig");
            this.btnCreateConfig.Name = "btnCreateConfig";
            this.toolTip1.SetToolTip(this.btnCreateConfig, resources.GetString("btnCreateConfig.ToolTip"));
            this.btnCreateConfig.UseVisualStyleBackColor = true;
            // 
            // btnAllowCreate
            // 
            resources.ApplyResources(this.btnAllowCreate, "btnAllowCreate");
            this.btnAllowCreate.Checked = true;
            this.btnAllowCreate.CheckState = System.Windows.Forms.CheckState.Checked;
            this.btnAllowCreate.Name = "btnAllowCreate";
            this.toolTip1.SetToolTip(this.btnAllowCreate, resources.GetString("btnAllowCreate.ToolTip"));
            this.btnAllowCreate.UseVisualStyleBackColor = true;
            this.btnAllowCreate.CheckedChanged += new System.EventHandler(this.btnAllowCreateOrAutoCheckIn_CheckedChanged);
            // 
            // btnContinueOnError
            // 
            resources.ApplyResources(this.btnContinueOnError, "btnContinueOnError");
            this.btnContinueOnError.Name = "btnContinueOnError";
            this.btnContinueOnError.UseVisualStyleBackColor = true;
            // 
            // toolTip1
            // 
            this.toolTip1.AutoPopDelay = 50000;
            this.toolTip1.InitialDelay = 500;
            this.toolTip1.ReshowDelay = 100;
            // 
            // ImportDialog
            // 
            this.AcceptButton = this.btnOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.Controls.Add(this.gbOptions);
            this.Controls.Add(this.btnFile);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.txtFileName);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ImportDialog";
            this.SaveWindowState = false;
            this.ShowIcon = false;
            this.gbOptions.ResumeLayout(false);
            this.gbOptions.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
