/*
 * Shows the name of an AFFile in a read-only text box and offers a context menu to upload a local
 * file into it, save it to disk, open a temporary copy through the shell, or clear it. The menu
 * opens from the button, Space or F2. The owning PISystem limits uploads and menu choices by its
 * maximum file size in megabytes and its allowed extensions. That PISystem comes from the file's
 * owner, a parent dialog or a hosting value cell. Changes go through SetEditing and then the
 * AFFile setter or OnAFFileUpdated, which refresh the shown text; the last-used open and save
 * folders are kept in the user's registry settings.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using Microsoft.Win32;
using Process = System.Diagnostics.Process;
using OpenFileDialog = System.Windows.Forms.OpenFileDialog;
using SaveFileDialog = System.Windows.Forms.SaveFileDialog;
using OSIsoft.AF.UI.Properties;

namespace OSIsoft.AF.UI
{
	public class AFFileCtrl : AFTextButtonCtrl
	{
	    #region "Construction"
        /// <summary>
        /// Fallback folder returned when the registry holds no saved folder, and stored in place of
        /// an empty folder name.
        /// </summary>
        protected const string kInitialDirectory = @"C:\";
        protected const string kInitialOpenDirectoryKey = "InitialOpenDirectory";
        protected const string kInitialSaveDirectoryKey = "InitialSaveDirectory";
        /// <summary>
        /// Divisor that turns a byte count into megabytes for comparison with
        /// PISystem.FileMaxLength; for example 3,145,728 bytes / 1,048,576 gives 3.0 MB.
        /// </summary>
        private const double byteTOmegabyte = (1024.0 * 1024.0);

		/// <summary>
		/// Configures the base text-and-button control so text can't be typed, only the
		/// context-menu button shows and the plain dialog button is hidden; the file can then
		/// change only through the menu.
		/// </summary>
		public AFFileCtrl() : base()
		{
		    IgnoreCancelKey = false;
		    IssueCancelIfEditing = true;
		    textField.ReadOnly = true;
			btnContextMenu.IsVisible = true;
			btnDialog.IsVisible = false;
			ShowContentButton = true;
            RelayOutTheControls = true;
            PassThroughEvent = true;
            btnContextMenu.AccessibleDescription = NonTranslatable.AC_SelectFile;
           // readOnlySet is what the ReadOnly override returns and what disables Upload and Delete
           // in the menu, so it starts equal to the base control's state.
           readOnlySet = base.ReadOnly;
            // Refills the text each time the text box is shown, because a hosting cell may have
            // changed the value while it was hidden.
            textField.VisibleChanged += TextField_VisibleChanged;
        }

        /// <summary>
        /// Sets designer positions, sizes and accessibility texts of the inner text box and
        /// buttons, with layout suspended until all are assigned.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            textField.AccessibleDescription = "Current File";
            textField.Location = new Point(0, 12);
            textField.Size = new Size(417, 20);
            btnDialog.Location = new Point(439, 11);
            btnContextMenu.AccessibleDescription = "Select File Action";
            btnFind.Location = new Point(417, 11);
            this.AccessibleDescription = "AF File Control";
            this.AccessibleName = "AF File Control";
            this.Name = "AFFileCtrl";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// When the text box becomes visible it shows the hosting cell's value as text if there is
        /// a cell, or else the file name; when hidden the text is blanked.
        /// </summary>
        void TextField_VisibleChanged(object sender, EventArgs e)
        {
            if (textField.Visible)
            {
                // Typically the AFFileCtrl will be used inside an AFValueCell. Here, the AFValueCell
                // will let us know what value is being reference and we can update the file name based on that.
                if (Cell != null)
                {
                    if (Cell.Value != null)
                    {
                        textField.Text = Cell.Value.ToString();
                    }
                    else
                    {
                        textField.Text = string.Empty;
                    }
                }
                else
                {
                    // Reading AFFile may create a new empty AFFile when none is set and a default
                    // PISystem exists; see the AFFile getter.
                    textField.Text = AFFile.Name;
                }
            }
            else
                textField.Text = string.Empty;
        }

	    #endregion

		#region "Events"

		/// <summary>
		/// Event Handler for when the AF File is updated by the user.
		/// </summary>
		[Description("Event Handler for when the AF File is updated by the user.")]
        [Category("AF")]
        public event AFFileUpdatedEventHandler AFFileUpdated;
		public delegate void AFFileUpdatedEventHandler(object sender, EventArgs e);
		/// <summary>
		/// Refreshes EditedObjectString from the file name before raising the event, so subscribers
		/// already see the new text.
		/// </summary>
		protected virtual void OnAFFileUpdated(EventArgs e)
		{
            UpdateTextString();
            if (AFFileUpdated != null) AFFileUpdated(this, e);
		}

		#endregion

		#region "Properties"

		/// <summary>
		/// One-shot request, read in ExecutePostProcessEvent, to resize the context-menu button to
		/// its preferred width.
		/// </summary>
		protected bool UpdateTheAnyButton
		{
			[System.Diagnostics.DebuggerStepThrough()]
			get
			{
				return mUpdateTheAnyButton;
			}
			set
			{
				mUpdateTheAnyButton = value;
			}
		}

        protected bool mUpdateTheAnyButton;

        protected bool readOnlySet;

        /// <summary>
        /// The getter returns the requested value, not the base state.
        /// </summary>
        public override bool ReadOnly
        {
            get
            {
                return readOnlySet;
            }
            set
            {
                readOnlySet = value;
                // For a read-only request with a valid file, the base stays editable so the menu
                // can still offer Save As and Open; with no valid file, the base itself becomes
                // read-only.
                if (value)
                {
                    if (!ValidAFFile())
                    {
                        base.ReadOnly = value;
                    }
                    else {
                        base.ReadOnly = false;
                        TextReadOnly = true;
                    }
                                    }
                else
                    base.ReadOnly = value;
            }
        }
 

        /// <summary>
        /// The text part always reports read-only and ignores assignments, so the file name can't
        /// be typed over.
        /// </summary>
        internal override bool TextReadOnly
        {
            [DebuggerStepThrough]
            get
            {
                return true;
            }
            set
            {
            }
        }

		#endregion "Properties"

		#region "Methods"

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			// Relayout after the base load so button sizes computed during load are applied.
			RelayoutControls();
		}

		protected override void ExecutePostProcessEvent()
		{
			base.ExecutePostProcessEvent();
			try
			{
				// The flag is cleared before resizing so the resize runs only once per request;
				// the height is kept and only the width changes.
				if (UpdateTheAnyButton)
				{
					UpdateTheAnyButton = false;
					Size sz = new Size(btnContextMenu.PreferredSize.Width, btnContextMenu.Height);
					btnContextMenu.Size = sz;
					RelayoutControls();
				}
			}
#pragma warning disable CC0004 // Catch block cannot be empty
            catch (Exception)
			{
			}
#pragma warning restore CC0004 // Catch block cannot be empty
		}

		/// <summary>
		/// Replaces the file with a new unowned AFFile only when its owner is set, isn't itself a
		/// PISystem and resolves to a PISystem; files with no owner or owned directly by a PISystem
		/// are kept as they are before the base clear runs.
		/// </summary>
		internal override void ClearControl(bool bInitializeObject)
		{
            if (AFFile != null)
            {
                if ((AFFile.Owner is null == false)&&(!(AFFile.Owner is PISystem)))
                {
                    if (AFHelper.GetPISystem(AFFile.Owner) != null)
                    {
                        AFFile = new AFFile();
                    }
                }
            }
            base.ClearControl(bInitializeObject);
		}

		/// <summary>
		/// Only AFFile input is taken; any other object, including null, leaves the current file
		/// unchanged.
		/// </summary>
		public override void InitializeObject(object inObj)
		{
			if (inObj is AFFile)
			{
				AFFile afFile = (AFFile)inObj;
                AFFile = afFile;
			}
		}

        /// <summary>
        /// Hides Control.Tag with the current AFFile; assigning anything that is not an AFFile is
        /// ignored.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false)]
        [Browsable(false)]
        public object Tag
        {
            get
            {
                return AFFile;
            }
            set
            {
                if (value is AFFile)
                {
                    AFFile = (AFFile)value;
               }
            }
        }

        /// <summary>
        /// Backing field for AFFile; null until assigned or until the getter creates an empty file.
        /// </summary>
        protected Asset.AFFile mAFFile;

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false)]
        [Browsable(false)]
        public AFFile AFFile
        {
            get
            {
                // An empty AFFile is created lazily only when a default PISystem is registered;
                // otherwise the getter returns null.
                if (mAFFile == null)
                {
                    PISystems pisystems = new PISystems();
                    if ((pisystems != null) && (pisystems.DefaultPISystem != null))
                    {
                       mAFFile = new AFFile();
                    }
                }
                return mAFFile;
            }
            set
            {
                // Setting the file always refreshes the shown text, so callers need no separate
                // update call.
                mAFFile = value;
                this.UpdateTextString();
            }
        }

        protected AFDatabase mDatabase;

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false)]
        [Browsable(false)]
        public AFDatabase Database
        {
            [DebuggerStepThrough()]
            get
            {
                return mDatabase;
            }
            set
            {
                mDatabase = value;
            }
        }

	    /// <summary>
	    /// Same value as Tag: the edited object is the AFFile, and non-AFFile values are ignored.
	    /// </summary>
	    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false)]
        [Browsable(false)]
        public override object EditedObject
        {
            get
            {
                return AFFile;
            }
            set
            {
                if (value is AFFile)
                {
                    AFFile = (AFFile)value;
                }
            }
        }

		protected void UpdateTextString()
		{
		    // EditedObjectString is what the base control displays, so this keeps the text equal
		    // to AFFile.Name.
		    EditedObjectString = AFFile.Name;
		}

        protected override void control_CancelEdit(object sender, EventArgs e)
        {
            // Only a cancel coming from the text box resets the text and reaches the base; cancels
            // from other senders are dropped.
            if (sender is AFTextBoxCtrl)   // if sender is text box, see has to reset the text back to current value
            {
                UpdateTextString();
                base.control_CancelEdit(sender, e);
            }
        }

		protected override void control_Commit(object sender, CommitEventArgs e)
		{
			// if we're not editing this is a can happen if a commit from .NET's
			// auto-complete box
			if (!Editing) return;
			IssueCommit();
		}

		protected override void control_Validating(object sender, CancelEventArgs e)
		{
			// if we're not editing this is a can happen if a commit from .NET's
			// auto-complete box
			if (!Editing) return;
			OnValidating(e);
		}

		/// <summary>
		/// DuringValidation is true while the base commit runs. Afterwards editing stays on only if
		/// the commit failed, unless PreventEditingSet was raised during the commit. The finally
		/// block clears both flags so PreventEditingSet affects a single commit.
		/// </summary>
		protected override void OnCommit(OSIsoft.AF.UI.CommitEventArgs e)
		{
            try
            {
                DuringValidation = true;
                base.OnCommit(e);
                if (!PreventEditingSet)
                    SetEditing(!e.CommitSuccessful);
            }
            finally
            {
                DuringValidation = false;
                PreventEditingSet = false;
            }
		}

		protected override void OnValidating(System.ComponentModel.CancelEventArgs e)
		{
            try
            {
                DuringValidation = true;
                // Returning early still runs the finally block, so the flags are reset even when
                // nothing was validated.
                if (!Editing)
                    return;

                base.OnValidating(e);
                if (!PreventEditingSet)
                    SetEditing(e.Cancel);
            }
            finally
            {
                DuringValidation = false;
                PreventEditingSet = false;
            }
		}

		protected bool ValidAFFile()
		{
		    return ValidAFFile(AFFile);
		}

		/// <summary>
		/// A file counts as valid only with a positive size and a non-empty name; a new empty
		/// AFFile fails this, which disables the file writes and Save As.
		/// </summary>
		public bool ValidAFFile(AFFile afFile)
		{
		    return (afFile.FileSize > 0 && !string.IsNullOrEmpty(afFile.Name));
		}

#pragma warning disable CS0672 // Member overrides obsolete member
        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.UnmanagedCode)]
		[System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.InheritanceDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.UnmanagedCode)]
		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
#pragma warning restore CS0672 // Member overrides obsolete member
		{
            bool bHandled = true;

			// Space and F2 open the file menu and are consumed; any other key falls through to the
			// base handler.
			if (keyData == Keys.Space || keyData == Keys.F2)
			{
				IssueContextButtonClick();
			}
            else
            {
                bHandled = false;
            }
            if (!bHandled)
                bHandled = base.ProcessCmdKey(ref msg, keyData);

			return bHandled;
		}

	    /// <summary>
	    /// Enables each menu item before showing the menu under the button's lower-left corner,
	    /// then returns focus to the text field. Upload needs the control not read-only; Save As
	    /// needs a name and an allowed extension; Open needs a name; Delete needs a name and not
	    /// read-only. Every item also needs the server to accept files. Errors are swallowed so a
	    /// failed lookup only means no menu.
	    /// </summary>
	    protected void IssueContextButtonClick()
		{
            try
            {
	            System.Drawing.Point pt = new System.Drawing.Point(btnContextMenu.Left, btnContextMenu.Bottom);
	            bool bEnableSaveAs = !String.IsNullOrEmpty(AFFile.Name);
	            bool bIsEnabled = true;
	            PISystem sys = GetPISystemOfCtrl();
	            if (sys != null)
	            {
	                // A FileMaxLength of zero or less means the server accepts no files, so every
	                // menu item is disabled; with no PISystem found, files stay allowed.
	                if(sys.FileMaxLength <= 0)
	                {
	                    bIsEnabled = false;
	                }
	            }
	            // GetFileName returns null for an invalid file and a null name is always allowed,
	            // so the extension check only restricts Save As for a valid file.
	            bool fileExtensionIsAllowed = AllowedToUseExtension(GetFileName());
	            menuItemAFFileUpload.Enabled = (!readOnlySet & bIsEnabled);
	            menuItemAFFileSaveAs.Enabled = (bEnableSaveAs & bIsEnabled & fileExtensionIsAllowed);
	            menuItemAFFileOpen.Enabled = (bEnableSaveAs & bIsEnabled);
	            menuItemAFFileDelete.Enabled = (bEnableSaveAs & !readOnlySet & bIsEnabled);
	            contextMenuAFFile.Show(this, pt);
                TextFieldFocus();
            }
		    catch (Exception)
		    {
		    }
		}

		protected override void btnContextMenu_Click(object sender, EventArgs e)
		{
			IssueContextButtonClick();
		}

		/// <summary>
		/// Registry location for this instance, built from BaseRegistryString; the static variant
		/// below uses a fixed base so UploadFileStatic can work without an instance.
		/// </summary>
		protected string RegistryKey
		{
			get
			{
				return UserSettings.RegistryKey(BaseRegistryString, "AFFileCtrl");
			}
		}

		protected static string RegistryKeyStatic
		{
			get
			{
				return UserSettings.RegistryKey("OSIsoft.AF.UI.AFFileCtrl", "AFFileCtrl");
			}
		}

		protected virtual string GetOpenInitialDirectory()
		{
		    return UserSettings.GetRegistryString(RegistryKey, kInitialOpenDirectoryKey, kInitialDirectory);
		}

		protected static string GetOpenInitialDirectoryStatic()
		{
		    return UserSettings.GetRegistryString(RegistryKeyStatic, kInitialOpenDirectoryKey, kInitialDirectory);
		}

		/// <summary>
		/// An empty folder is stored as C:\ so the next dialog always gets a usable starting
		/// folder.
		/// </summary>
		protected virtual void SetOpenInitialDirectory(string initialDirectory)
		{
		    if (string.IsNullOrEmpty(initialDirectory))
		        initialDirectory = kInitialDirectory;
		    // store the last directory used, so we can set that dir next time
		    UserSettings.SaveRegistryString(RegistryKey, kInitialOpenDirectoryKey, initialDirectory);
		}

        protected static void SetOpenInitialDirectoryStatic(string initialDirectory)
        {
            if (string.IsNullOrEmpty(initialDirectory))
                initialDirectory = kInitialDirectory;
            // store the last directory used, so we can set that dir next time
            UserSettings.SaveRegistryString(RegistryKeyStatic, kInitialOpenDirectoryKey, initialDirectory);
        }

        protected virtual string GetSaveInitialDirectory()
		{
            return UserSettings.GetRegistryString(RegistryKey, kInitialSaveDirectoryKey, kInitialDirectory);
        }

        protected virtual void SetSaveInitialDirectory(string initialDirectory)
        {
            if (string.IsNullOrEmpty(initialDirectory))
                initialDirectory = kInitialDirectory;
            // store the last directory used, so we can set that dir next time
            UserSettings.SaveRegistryString(RegistryKey, kInitialSaveDirectoryKey, initialDirectory);
        }

		/// <summary>
		/// Uploads a chosen local file as a new AFFile. The flow finds the PISystem, builds the
		/// filter and rejects servers that accept no files. It then shows the dialog and checks
		/// extension and size. Finally it remembers the folder, asks for confirmation and uploads.
		/// The finally block disposes the dialog and refreshes a parent annotations dialog, even on
		/// cancel or error.
		/// </summary>
		protected override void menuItemAFFileUpload_Click(object sender, EventArgs e)
		{
			OpenFileDialog openDlg = null;
			try
            {
                bool pisysSet = false;
                PISystem pisys = GetPISystemOfCtrl();

                double maxFileSize = 0.0; // double for mathematical purposes

                string filter = Properties.Resources.FILE_ImportFilter;
                if (pisys != null)
                {
                    maxFileSize = pisys.FileMaxLength;
                    pisysSet = true;
                    string serverSpecificExtenions = Properties.Resources.FILE_ImportFilterServerList;
                    // The server list entry comes first and gathers all allowed patterns; each
                    // extension then adds its own entry named by the bare extension.
                    filter = string.Empty;
                    foreach (string extension in pisys.FileAllowedExtensions)
                    {
                        filter += string.Format("|{0}|{1}", extension, string.Format(NonTranslatable.FILE_ImportFilterServerFileExtension, extension));
                        serverSpecificExtenions += string.Format(NonTranslatable.FILE_ImportFilterServerFileExtension, extension);
                    }
                    filter = serverSpecificExtenions + filter;
                }

                // Limits apply only when a PISystem was found; without one any size and any
                // extension can be chosen.
                if (pisysSet && maxFileSize <= 0)
                {
                    DisplayErrorMessage(Properties.Resources.TITLE_FilesNotSupport, Properties.Resources.MSG_FilesNotSupport);
                    return;
                }

                openDlg = new OpenFileDialog();
				openDlg.CheckFileExists = true;
				openDlg.CheckPathExists = true;
				openDlg.RestoreDirectory = true;
				openDlg.Filter = filter;
                openDlg.InitialDirectory = GetOpenInitialDirectory();
                if (DialogResult.OK == openDlg.ShowDialog(this))
                {
                    bool allowed = AllowedToUseExtensionStatic(openDlg.FileName, pisys);
                    if (!allowed)
                    {
                        DisplayErrorMessage(Properties.Resources.TITLE_FileExtensionNotSupported, string.Format(Properties.Resources.MSG_FileExtensionNotSupported, openDlg.FileName));
                        return;
                    }

                    SetEditing(true);

                    var fileInfo = new FileInfo(openDlg.FileName);
                    // For example 5,767,168 bytes / 1,048,576 = 5.5 MB; with a limit of 5 this is
                    // rejected and 5.5 is shown, rounded to two places.
                    var fileSizeMB = fileInfo.Length / byteTOmegabyte;
                    if (pisysSet && fileSizeMB > maxFileSize)
                    {
                        DisplayErrorMessage(Properties.Resources.TITLE_FileTooLarge, string.Format(Properties.Resources.MSG_FileTooLarge, fileInfo.Name, Math.Round(fileSizeMB, 2, MidpointRounding.AwayFromZero), maxFileSize));
                        return;
                    }

                    // remember directory for next time
                    SetOpenInitialDirectory(fileInfo.DirectoryName);
                    var fileName = Path.GetFileName(openDlg.FileName);
                    // ShiftOn forces the confirmation prompt even for extensions the user chose
                    // not to be asked about again.
                    if (OKToOpen(this, fileName, ShiftOn, Properties.Resources.CAPTION_VerifyFileUpload, string.Format(Properties.Resources.FMT_UploadAFFileUnsafe, fileName))) // if to open the file
                    {
                        // A new AFFile replaces the old one rather than uploading into it; the
                        // setter refreshes the text before the upload.
                        AFFile = new AFFile();
                        AFFile.Upload(openDlg.FileName);

                        // Tag holds the downloaded content only while AFFileUpdated handlers run,
                        // and is cleared right after they return.
                        AFFile.Tag = AFFile.Download();
                        OnAFFileUpdated(EventArgs.Empty);
                        AFFile.Tag = null;
                    }
                }
			}
			catch (Exception ex)
			{
				DrawingHelper.ShowErrorMessage(this, ex, true);
			}
			finally
			{
                if (openDlg != null)
                {
                    openDlg.Dispose();
                    openDlg = null;
                }

                // A parent annotations dialog is refreshed so it shows the uploaded attachment.
                AFAnnotationsDialog dlg = this.ParentForm as AFAnnotationsDialog;
                if (dlg != null)
                {
                    dlg.RefreshData();
                }
			}
		}

	    /// <summary>
	    /// Finds the PISystem in this order: the file's owner, the object behind a parent
	    /// annotations dialog, the database of a hosting AFValueCell, then the object behind a
	    /// parent extended-properties dialog. It returns null when none applies.
	    /// </summary>
	    private PISystem GetPISystemOfCtrl()
        {
            if (AFFile != null && AFFile.Owner != null)
            {
                return AFFile.Owner.PISystem;
            }

            // Try getting from an Annotations Dialog.
            AFAnnotationsDialog parentForm = this.ParentForm as AFAnnotationsDialog;
            if (parentForm != null)
            {
                AFObject afObject = parentForm.AnnotationsParent as AFObject;
                if (afObject != null)
                {
                    return afObject.PISystem;
                }
            }

            // Try getting from an AFValueCell.
            AFValueCell afValueCellParent = this.Parent as AFValueCell;
            if ((afValueCellParent != null) && (afValueCellParent.AFDatabase != null))
                return ((AFObject)afValueCellParent.AFDatabase).PISystem;

            // Try getting from an extended properties dialog.
            AFExtendedPropertiesDialog extendedPropertiesParent = this.ParentForm as AFExtendedPropertiesDialog;
            if (extendedPropertiesParent != null)
            {
                AFObject afObject = extendedPropertiesParent.ExtendedPropertiesParent as AFObject;
                if (afObject != null)
                {
                    return afObject.PISystem;
                }
            }

            return null;
        }


        /// <summary>
        /// Runs the upload flow without a control instance and returns the new AFFile, or null on
        /// cancel, rejection or error. Unlike the instance version, the filter has only the
        /// combined server entry. The folder is remembered before the size check, the size is shown
        /// unrounded, and no update event is raised.
        /// </summary>
        public static AFFile UploadFileStatic(IWin32Window window, PISystem pisystem)
        {
            OpenFileDialog openDlg = null;
            AFFile afFile = null;
            try
            {
                double maxFileSize = 0.0; // double for mathematical purposes

                string filter = Properties.Resources.FILE_ImportFilter;
                if (pisystem != null)
                {
                    filter = Properties.Resources.FILE_ImportFilterServerList;
                    foreach (string extension in pisystem.FileAllowedExtensions)
                    {
                        filter += String.Format(Properties.NonTranslatable.FILE_ImportFilterServerFileExtension, extension);
                    }

                    maxFileSize = pisystem.FileMaxLength;
                    // The server is checked before any dialog opens; a limit of zero or less ends
                    // the call with null.
                    if (maxFileSize <= 0)
                    {
                        DrawingHelper.ShowErrorMessage(window, Properties.Resources.TITLE_FilesNotSupport, String.Empty, Properties.Resources.MSG_FilesNotSupport);
                        return afFile;
                    }
                }

                openDlg = new OpenFileDialog();
                openDlg.CheckFileExists = true;
                openDlg.CheckPathExists = true;
                openDlg.RestoreDirectory = true;
                openDlg.Filter = filter;
                openDlg.InitialDirectory = GetOpenInitialDirectoryStatic();
                if (DialogResult.OK == openDlg.ShowDialog(window))
                {
                    bool allowed = AllowedToUseExtensionStatic(openDlg.FileName, pisystem);
                    if (!allowed)
                    {
                        DrawingHelper.ShowErrorMessage(window, Properties.Resources.TITLE_FileExtensionNotSupported, null, String.Format(Properties.Resources.MSG_FileExtensionNotSupported, openDlg.FileName));
                        return afFile;
                    }

                    FileInfo fileInfo = new FileInfo(openDlg.FileName);

                    // remember directory for next time
                    SetOpenInitialDirectoryStatic(fileInfo.DirectoryName);
                    string fileName = Path.GetFileName(openDlg.FileName);
                    double fileSizeMB = fileInfo.Length / byteTOmegabyte;
                    if (pisystem != null && fileSizeMB > maxFileSize)
                    {
                        DrawingHelper.ShowErrorMessage(window, Properties.Resources.TITLE_FileTooLarge, String.Empty, String.Format(Properties.Resources.MSG_FileTooLarge, fileInfo.Name, fileSizeMB, maxFileSize));
                        return afFile;
                    }
                    else
                    {
                        if (OKToOpen(window, fileName, false, Properties.Resources.CAPTION_VerifyFileUpload, String.Format(Properties.Resources.FMT_UploadAFFileUnsafe, fileName))) // if to open the file
                        {
                            afFile = new AFFile();
                            afFile.Upload(openDlg.FileName);

                            afFile.Tag = afFile.Download();
                            afFile.Tag = null;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                DrawingHelper.ShowErrorMessage(window, ex, true);
            }
            finally
            {
                if (openDlg != null)
                {
                    openDlg.Dispose();
                    openDlg = null;
                }
            }
            return afFile;
        }

	    /// <summary>
	    /// Saves the file's content to a chosen local path. An invalid file returns without a
	    /// dialog. The dialog starts with the file name, its extension as default and the last save
	    /// folder. Download errors are shown by WriteOutAFFile, so the outer catch sees only dialog
	    /// and folder errors.
	    /// </summary>
	    protected override void menuItemAFFileSaveAs_Click(object sender, EventArgs e)
		{
            if (!ValidAFFile())
                return;

            var fileName = AFFile.Name;
			SaveFileDialog saveAsDlg = null;
		    try
            {
                saveAsDlg = new SaveFileDialog();
                saveAsDlg.CheckPathExists = true;
                saveAsDlg.RestoreDirectory = true;
                saveAsDlg.Filter = Properties.Resources.FILE_ImportFilter;

                saveAsDlg.FileName = fileName;

                // Set extention name in the file save dialog box
                var extension = Path.GetExtension(fileName);
                saveAsDlg.DefaultExt = extension;
                saveAsDlg.InitialDirectory = GetSaveInitialDirectory();
                if (DialogResult.OK == saveAsDlg.ShowDialog(this))
                {
                    SetEditing(true);

                    FileInfo fileInfo = new FileInfo(saveAsDlg.FileName);
                    SetSaveInitialDirectory(fileInfo.DirectoryName);

                    WriteOutAFFile(saveAsDlg.FileName);
                }
			}
			catch (Exception ex)
			{
				DisplayErrorMessage(ex);
			}
			finally
			{
                if (saveAsDlg != null)
                {
                    saveAsDlg.Dispose();
                    saveAsDlg = null;
                }
			}
		}

        /// <summary>
        /// Cached per control: an AFFile subfolder of the user temp path, created on first access;
        /// for a temp path ending in a backslash, such as C:\Temp\, the result is C:\Temp\AFFile.
        /// </summary>
        protected string TemporaryDirectory
        {
            get
            {
                if (mTemporaryDirectory == null)
                {
                    var path = Path.GetTempPath();
                    if (path.EndsWith("\\", StringComparison.Ordinal))
                        mTemporaryDirectory = String.Format(CultureInfo.InvariantCulture, "{0}AFFile", path);
                    else
                        mTemporaryDirectory = String.Format(CultureInfo.InvariantCulture, @"{0}\AFFile", path);
                    if (!Directory.Exists(mTemporaryDirectory))
                        Directory.CreateDirectory(mTemporaryDirectory);
                }
                return mTemporaryDirectory;
            }
        }

	    /// <summary>
	    /// Joins folder, name and extension with a backslash, where the extension already holds its
	    /// dot; ("C:\Temp\AFFile", "report", ".pdf") gives C:\Temp\AFFile\report.pdf. It returns
	    /// null for an empty folder or name.
	    /// </summary>
	    private static string GetTempFileName(string path, string name, string extension)
	    {
            if (string.IsNullOrEmpty(path))
                return null;
            if (string.IsNullOrEmpty(name))
                return null;
            string format = @"{0}\{1}{2}";
            if (string.IsNullOrEmpty(extension))
                format = @"{0}\{1}";

            return string.Format(CultureInfo.InvariantCulture, format, path, name, extension);
	    }

        /// <returns>
        /// 	true if file was deleted, otherwise false
        /// </returns>
		public static bool DeleteFile(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
                return false;

            bool success = false;
            // delete the temp files if them can be deleted
            try
            {
                File.Delete(fileName);
                success = true;
            }
            catch (Exception)
            {
            }
            return success;
        }

        /// <summary>
        /// Picks an unused path without creating the file. The name loses any folder part. With no
        /// extension, ".TMP" is added only on request. An empty folder means the system temp path.
        /// If report.pdf exists it tries report_0.pdf, report_1.pdf and so on until a free name is
        /// found.
        /// </summary>
        public static string GetTempFile(string name, bool bUseTempExtension, string tempDirectory)
	    {
            if (string.IsNullOrEmpty(name))
                return null;

            string fileName = null;
            string extension = Path.GetExtension(name);
            name = Path.GetFileNameWithoutExtension(name);
            if (string.IsNullOrEmpty(extension))
            {
                if (bUseTempExtension)
                    extension = ".TMP";
                else
                    extension = string.Empty;
            }
            if (string.IsNullOrEmpty(tempDirectory))
                tempDirectory = Path.GetTempPath();
            if (!string.IsNullOrEmpty(tempDirectory))
            {
                string tempFileName = GetTempFileName(tempDirectory, name, extension);
                if (File.Exists(tempFileName))
                {
                    for (long i = 0; i < long.MaxValue; ++i)
                    {
                        string myName = string.Format(CultureInfo.InvariantCulture, "{0}_{1}", name, i);
                        tempFileName = GetTempFileName(tempDirectory, myName, extension);
                        if (!File.Exists(tempFileName))
                        {
                            fileName = tempFileName;
                            break;
                        }
                    }
                }
                else
                {
                    fileName = tempFileName;
                }
            }
            else
            {
                throw new InvalidOperationException(Properties.Resources.ERR_UnableToCreateTemporaryFile);
            }
            return fileName;
	    }

	    /// <summary>
	    /// Returns null for an invalid file; otherwise a free path in this control's temp folder
	    /// named after the file.
	    /// </summary>
	    public string GetTempFile(AFFile afFile)
	    {
	        string tempFileName = null;
            if (ValidAFFile(afFile))
	        {
                tempFileName = GetTempFile(Path.GetFileName(afFile.Name), false, TemporaryDirectory);
	        }
	        return tempFileName;
	    }

        /// <summary>
        /// Returns the file name without any folder part for a valid file, otherwise null.
        /// </summary>
        private string GetFileName()
        {
            string fileName = null;
            AFFile localAFFile = AFFile;
            if (ValidAFFile(localAFFile))
            {
                fileName = Path.GetFileName(localAFFile.Name);
            }
            return fileName;
        }

        protected string GetTempFile()
        {
            string tempFileName = null;
            if (ValidAFFile())
            {
                tempFileName = this.GetTempFile(AFFile);
            }
            return tempFileName;
        }

        /// <summary>
        /// File.Create creates or truncates the file, and the caller owns the returned stream; the
        /// method returns null for an invalid file and throws when no temp path can be built.
        /// </summary>
        protected FileStream GetTempFileStream()
        {
            FileStream tempFileStream = null;
            if (ValidAFFile())
            {
                var tempFileName = GetTempFile();
                if (!String.IsNullOrEmpty(tempFileName))
                {
                    tempFileStream = File.Create(tempFileName);
                }
                else
                    throw new InvalidOperationException(Properties.Resources.ERR_UnableToCreateTemporaryFile);
            }
            return tempFileStream;
        }

	    /// <summary>
	    /// Copies the downloaded content into the given stream in buffer-sized chunks, rewinding
	    /// first when the source can seek. On success the given stream is closed, so callers can't
	    /// write to it afterwards. It returns false for an invalid file, a null stream or a null
	    /// download; read and write errors propagate.
	    /// </summary>
	    protected bool WriteOutAFFile(FileStream fileStream)
	    {
            if (!ValidAFFile())
                return false;

            if (fileStream == null)
                return false;

	        bool success = false;
	        try
	        {
                Stream sourceStream = AFFile.Download();
                if (sourceStream != null)
                {
                    if (sourceStream.CanSeek)
                    {
                        sourceStream.Seek(0, SeekOrigin.Begin);
                    }

                    byte[] buffer = new byte[kiReadBufferSize];

	                int len = 0;
	                while (true)
	                {
	                    int numBytesRead = sourceStream.Read(buffer, 0, kiReadBufferSize);
	                    if (numBytesRead == 0)
	                        break;
	                    fileStream.Write(buffer, 0, numBytesRead);
	                    len += numBytesRead;
	                }
	                fileStream.Close();
	                success = true;
	            }
	        }
	        catch (Exception)
	        {
	            throw;
	        }
	        return success;
	    }

	    /// <summary>
	    /// Downloads straight to the path; errors are shown here and give false, so callers only
	    /// check the result.
	    /// </summary>
	    protected bool WriteOutAFFile(string fileName)
		{
            if (String.IsNullOrEmpty(fileName))
                return false;
            if (!ValidAFFile())
                return false;

			bool rc = false;
			try
			{
			    AFFile.Download(fileName);
				rc = true;
			}
			catch (Exception ex)
			{
			    DisplayErrorMessage(ex);
			}

		    return rc;
		}

		/// <summary>
		/// Returns the temp path, or null for an invalid file; the download runs only when a path
		/// was obtained.
		/// </summary>
		protected string WriteOutTempAFFile()
		{
            if (!ValidAFFile())
                return null;
           
            string tempFileName = this.GetTempFile();

		    if(!string.IsNullOrEmpty(tempFileName))
		        AFFile.Download(tempFileName);
			
		    return tempFileName;
		}

	    /// <summary>
	    /// Maps a requested shell verb onto the verbs registered for the file type. No file name or
	    /// an empty verb returns the input unchanged. No registered verbs gives null, and
	    /// ShellCommand then shows an error dialog on failure. A case-insensitive match returns the
	    /// request, and no match returns an empty string so the default verb runs. With verbs
	    /// {"open","print"}, "Open" stays "Open" and "edit" becomes "".
	    /// </summary>
	    internal static string GetValidVerb(ProcessStartInfo startInfo, string inVerb)
        {
            if (startInfo == null || String.IsNullOrEmpty(startInfo.FileName))
                return inVerb;

            if (string.IsNullOrEmpty(inVerb))
                return inVerb;

            string outVerb = string.Empty;
            if (startInfo.Verbs.Length == 0)
            {
                outVerb = null;
            }
            else
            {
                for (int i = 0; i < startInfo.Verbs.Length; ++i)
                {
                    string verb = startInfo.Verbs[i];
                    if (string.Equals(inVerb, verb, StringComparison.CurrentCultureIgnoreCase))
                    {
                        outVerb = inVerb;
                        break;
                    }
                }

                if (string.IsNullOrEmpty(outVerb))
                    outVerb = ""; // let default be invoked
            }
            return outVerb;
        }

        /// <summary>
        /// Uses this control as owner window and its handle as error-dialog parent.
        /// </summary>
        [Obsolete("This method is not guaranteed to be fully supported.")]
        protected bool ShellCommand(string fileName, string commandVerb)
	    {
	        return ShellCommand(this, Handle, fileName, commandVerb, AFFile, true);
	    }

        /// <summary>
        /// Returns false only for an empty file name or a null verb. A Start that launches no new
        /// process counts as success, and so do a Win32Exception, shown to the user, and an
        /// InvalidOperationException. After a start it waits briefly for the program to exit or
        /// show a window.
        /// </summary>
        [Obsolete("This method is not guaranteed to be fully supported.")]
        public static bool ShellCommand(IWin32Window window, IntPtr handle, string fileName, string commandVerb, AFFile affile, bool waitOnProcess)
		{
			bool rc = false;
            if (string.IsNullOrEmpty(fileName))
                return false;
            if (commandVerb == null)
                return false;
			Process process = null;
			try
			{
				process = new Process();
				process.StartInfo.FileName = fileName;
                string signedVerb = GetValidVerb(process.StartInfo, commandVerb);
                if (signedVerb != null)
				{
					process.StartInfo.Verb = signedVerb;
					process.StartInfo.UseShellExecute = true;
					process.StartInfo.CreateNoWindow = false;
					process.StartInfo.WindowStyle = ProcessWindowStyle.Normal;
				}
				else // let default be invoked
				{
					process.StartInfo.ErrorDialog = true;
					process.StartInfo.ErrorDialogParentHandle = handle;
				}
				if(!process.Start())
				    return true;
                WaitForStart(process);
			    rc = true;
			}
            catch (Win32Exception ex)
			{
				DrawingHelper.DisplayErrorMessage(window, null, null, ex);
				rc = true;
			}
            catch (InvalidOperationException)
            {
                return true;
            }
			return rc;
		}

        private static void GetAssociatedProcess(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
                return;
            try
            {
                var extension = Path.GetExtension(fileName);
                Microsoft.Win32.RegistryKey rk = Registry.ClassesRoot;
                Microsoft.Win32.RegistryKey rkey = rk.OpenSubKey(extension);
                var noValue = rkey.GetValue(string.Empty);
                var fileType = noValue == null ? string.Empty : noValue.ToString();
                Microsoft.Win32.RegistryKey rkey1 = rk.OpenSubKey(fileType + "\\shell\\open\\command");
                var command = rkey1.GetValue(null);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// This method is to fix a race condition in .net. When calling 
        /// process.WaitForClode after begin called start, it throws an exception
        /// </summary>
        /// <param name="process"></param>
		private static void WaitForStart(Process process)
        {
            try
            {
                if (process == null || process.HasExited)
                    return;
                for (int i = 0; i < 10; i++)
                {
                    Thread.Sleep(100);
                    if (process.HasExited)
                        return;

                    var hWnd = process.MainWindowHandle;
                    if (hWnd != IntPtr.Zero)
                        return;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Asks for confirmation only when the extension is on the always-ask list or Shift is
        /// held; otherwise it returns true. An empty name also returns true. After a confirmed
        /// prompt, the checkbox updates the list: unchecked adds the extension to the ignore list
        /// and checked removes it. Files with no extension leave the list unchanged.
        /// </summary>
        private static bool OKToOpen(IWin32Window window, string fileName, bool shiftOn, string caption, string message)
        {
            if (string.IsNullOrEmpty(fileName))
                return true;

            if (string.IsNullOrEmpty(caption))
                caption = Properties.Resources.CAPTION_VerifyFileOpen;
            if (string.IsNullOrEmpty(message))
                message = string.Format(Properties.Resources.FMT_OpenAFFileUnsafe, fileName);
            bool bAlwaysAsk = AFOperations.AlwayAskAboutThisFileType(fileName);
            bool bOpenTheFile = true;
            if (bAlwaysAsk || shiftOn)
            {
                bOpenTheFile = DrawingHelper.ContinueMessageBox(window, caption, string.Empty, message, string.Empty, Properties.Resources.MSG_AlwaysAskBeforeOpeningOrUploadingFile, ref bAlwaysAsk);
                if (bOpenTheFile)
                {
                    var extension = Path.GetExtension(fileName);
                    if (!string.IsNullOrEmpty(extension))
                    {
                        if (!bAlwaysAsk)
                            AFOperations.AddIgnoreExtension(extension);
                        else
                            AFOperations.RemoveIgnoreExtension(extension);
                    }
                }
            }
            return bOpenTheFile;
        }

		/// <summary>
		/// Opens a temporary copy of the file with its associated program. The user is first warned
		/// that changes to the copy must be uploaded by hand, and the warning names the copy's
		/// path. A missing copy or failed shell call raises the cannot-open error.
		/// </summary>
		protected override void menuItemAFFileOpen_Click(object sender, EventArgs e)
		{
            try
            {
                // Clearing earlier copies first lets GetTempFile usually reuse the plain file
                // name; files still locked by another program stay.
                CleanTemporaryDirectory();
                string tempFileName = WriteOutTempAFFile();
                string fileName = GetFileName();
                if (OKToOpen(this, fileName, ShiftOn, Properties.Resources.CAPTION_VerifyFileOpen, string.Format(Properties.Resources.FMT_OpenAFFileUnsafe, fileName))) // if to open the file
                {
                    string msg = string.Format(Properties.Resources.MSG_ManualUploadIsRequired, Environment.NewLine, tempFileName);
                    DrawingHelper.ShowWarningMessage(this, Properties.Resources.CAPTION_Warning, null, msg);
                    if (string.IsNullOrEmpty(tempFileName) || !ShellCommand(tempFileName, OpenFile))
                        throw new InvalidOperationException(Properties.Resources.ERR_CannotOpenFile);
                }
            }
            catch (Exception ex)
            {
                // A message equal to the cannot-open text is shown alone; any other error is shown
                // under that text.
                if (ex.Message != Properties.Resources.ERR_CannotOpenFile)
                    DisplayErrorMessage(Properties.Resources.ERR_CannotOpenFile, ex);
                else
                    DisplayErrorMessage(ex);
            }
		}

	    /// <summary>
	    /// Checks a name against the server's allowed extensions, taken from the file owner's
	    /// PISystem when none is passed. An empty name, no PISystem, or a null or empty list allow
	    /// anything. A name without an extension is refused. "Report.PDF" with list {"pdf"} passes,
	    /// since ".PDF" becomes "PDF" and matches ignoring case.
	    /// </summary>
	    private bool AllowedToUseExtension(string fileName, PISystem pisys = null)
	    {
            if (string.IsNullOrEmpty(fileName))
                return true;

            if (pisys == null)
            {
                pisys = AFFile?.Owner?.PISystem;
            }
	        if (pisys != null)
	        {
	            IList<string> allowedExtensions = pisys.FileAllowedExtensions;
	            if (allowedExtensions == null) // if null, we can use it
	                return true;
	            if (allowedExtensions.Count == 0)  // if zero, we can use it
	                return true;

	            string ext = Path.GetExtension(fileName);
                if (String.IsNullOrEmpty(ext))
                    return false;
	            ext = ext.Replace(".", string.Empty);
	            foreach (string allowedExtension in allowedExtensions)
	            {
	                if (String.Equals(ext, allowedExtension, StringComparison.OrdinalIgnoreCase))
	                    return true;
	            }
	            return false;
            }
            return true;
	    }

        /// <summary>
        /// Same rules as AllowedToUseExtension, but with no fallback, so a null PISystem always
        /// allows the file.
        /// </summary>
        private static bool AllowedToUseExtensionStatic(string fileName, PISystem pisys)
        {
            if (string.IsNullOrEmpty(fileName))
                return true;
            if (pisys != null)
            {
                IList<string> allowedExtensions = pisys.FileAllowedExtensions;
                if (allowedExtensions == null) // if null, we can use it
                    return true;
                if (allowedExtensions.Count == 0)  // if zero, we can use it
                    return true;

                string ext = Path.GetExtension(fileName);
                if (String.IsNullOrEmpty(ext))
                    return false;
                ext = ext.Replace(".", string.Empty);
                foreach (string allowedExtension in allowedExtensions)
                {
                    if (String.Equals(ext, allowedExtension, StringComparison.OrdinalIgnoreCase))
                        return true;
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// Deletes only files directly inside the temp folder, never subfolders; each failed delete
        /// and any listing error is ignored.
        /// </summary>
        private void CleanTemporaryDirectory()
        {
            string dir = TemporaryDirectory;
            if (string.IsNullOrEmpty(dir))
                return;
            try
            {
                var files = Directory.GetFiles(dir);
                if (files == null || files.Length == 0)
                    return;
                foreach (var file in files)
                {
                    if (!string.IsNullOrEmpty(file) && File.Exists(file))
                    {
                        try
                        {
                            File.Delete(file);
                        }
                        catch
                        {
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Clears the file by entering editing mode and assigning a new empty AFFile; the setter
        /// blanks the shown name.
        /// </summary>
        protected override void menuItemAFFileDelete_Click(object sender, EventArgs e)
		{
			try
			{
                SetEditing(true);
                AFFile = new AFFile();
			}
			catch (Exception ex)
			{
				DisplayErrorMessage(ex);
			}
		}

		#endregion
    }
}
