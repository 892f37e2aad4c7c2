using System;
using System.Drawing;
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.UI;
using PIAFBuilder.Properties;

namespace PIAFBuilder
{
	/// <summary>
	/// Dialog for editing the AF import options.
	/// </summary>
	public class EditAFOptionsDialog : OSIsoft.AF.UI.AFFormBase
	{
		#region Fields
		private System.Windows.Forms.Button editOptionsOkBtn;
		private System.Windows.Forms.Button editOptionsCancelBtn;
		private System.Windows.Forms.ComboBox editModeComboBox;
		private System.Windows.Forms.Label editModeLabel;
		private System.Windows.Forms.CheckBox AutomaticallyCreateCategoriesCheckBox;
		private System.Windows.Forms.CheckBox EditOrCreatePITagsCheckBox;
		private System.Windows.Forms.CheckBox PreserveUniqueIDsCheckBox;
		private ExportSettings exportOpts;
		private bool _hideAFExportOptions = false;
		private System.ComponentModel.IContainer components;
		#endregion

		#region Constructors
		public EditAFOptionsDialog() : this(false)
		{
		}

		/// <summary>
		/// Creates a new instance of the <see cref="EditAFOptionsDialog"/> class, optionally hiding the export options.
		/// </summary>
		public EditAFOptionsDialog(bool hideAFExportOptions)
			: base()
		{
			// This call is required by the Windows Form Designer.
			InitializeComponent();

			// Initialize form default registry key
			SetDefaultRegistryKey();

			_hideAFExportOptions = hideAFExportOptions;
		}
		#endregion Constructors

		#region Properties
		internal ExportSettings ExportOpts
		{
			get { return this.exportOpts; }
		}
		#endregion

		/// <summary>
		/// RaiseEvent OnLoad
		/// </summary>
		/// <param name="e"></param>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			// The first item is the default choice, and it matches the default edit mode that
			// ExportSettings uses when nothing has been persisted yet.
			this.editModeComboBox.Items.Add(new AFImportOptionItem(Resources.TEXT_CreateAndEdit, PIImportMode.AllowUpdate | PIImportMode.AllowCreate));		// Default
			this.editModeComboBox.Items.Add(new AFImportOptionItem(Resources.TEXT_CreateOnly, PIImportMode.AllowCreate));
			this.editModeComboBox.Items.Add(new AFImportOptionItem(Resources.TEXT_EditOnly, PIImportMode.AllowUpdate));

			// Since Settings is not loaded until the SaveWindowFlag trigger it, we have to
			// Load our export options when these controls are initalized.
			if (this.exportOpts == null)
			{
				// The options are loaded here and not in the constructor, because the settings are
				// only read once the form is loading. This must run after the combo box is filled
				// so that the stored edit mode can be found among its items.
				this.exportOpts = new ExportSettings(NonTranslatable.LABEL_ExcelExportOptionsRegKey);
				
				//Need to make sure settings was created prior to calling
				if (this.exportOpts != null)
					PopulateExportOptionControls();
			}

			if (_hideAFExportOptions == true)
			{
				// Adjust form size, remove export options
				AutomaticallyCreateCategoriesCheckBox.Visible = false;
				EditOrCreatePITagsCheckBox.Visible = false;
				PreserveUniqueIDsCheckBox.Visible = false;

				Size minSize = this.MinimumSize;
				int heightStat = this.AutomaticallyCreateCategoriesCheckBox.Height + this.EditOrCreatePITagsCheckBox.Height + this.PreserveUniqueIDsCheckBox.Height;
				// This measures the vertical gaps between the hidden check boxes so that the form
				// shrinks by the space they used. A negative result means the controls overlap in
				// this layout, so it is clamped to zero and cannot make the form grow.
				int heightDyna = this.AutomaticallyCreateCategoriesCheckBox.Location.Y - (this.EditOrCreatePITagsCheckBox.Location.Y + this.EditOrCreatePITagsCheckBox.Height) - (this.PreserveUniqueIDsCheckBox.Location.Y + this.PreserveUniqueIDsCheckBox.Height);
				if (heightDyna < 0)
					heightDyna = 0;
				// MinimumSize is lowered before Height is set, because a height below the current
				// minimum would otherwise be pushed back up.
				minSize.Height -= heightStat + heightDyna;
				this.MinimumSize = minSize;

				// Setting Height to the new minimum collapses the empty space left by the hidden
				// options.
				this.Height = minSize.Height;
			}
		}

		/// <summary>
		/// Inherited method triggered when user presses F1
		/// </summary>
		/// <param name="hevent"></param>
		protected override void OnHelpRequested(HelpEventArgs hevent)
		{
			AFHelp.ShowHelpTopic(AFHelp.FindHelpFile("PIAFBuilderUserGuide.chm"), "GUID-0C55E02C-3711-486F-931F-1A1886950635.html");
			if (null != hevent)
			{
				hevent.Handled = true;
			}
		}

		/// <summary>
		/// Inherited method triggered when dialog is ending
		/// </summary>
		/// <param name="dr"></param>
		protected override void EndShowDialog(DialogResult dr)
		{
			// The options are written only when the dialog closes with OK. Cancel leaves the
			// in-memory settings and the persisted values unchanged.
			base.EndShowDialog(dr);

			// Save controls into our Export options object
			if (dr == DialogResult.OK)
			{
				if (this.exportOpts != null)
				{
					UpdateExportOptions();
				}
			}
		}

		#region Protected Methods

		/// <summary>
		/// Populates the Export Options controls.
		/// </summary>
		protected void PopulateExportOptionControls()
		{
			if (this.exportOpts != null)
			{
				// PreserveUniqueIDs is not restored here, so its check box always opens unchecked,
				// whatever was chosen last time.
				this.EditOrCreatePITagsCheckBox.Checked = this.exportOpts.CreateOrUpdatePIPoints;
				this.AutomaticallyCreateCategoriesCheckBox.Checked = this.exportOpts.AutomaticallyCreateCategories;

				foreach (Object obj in this.editModeComboBox.Items)
				{
					AFImportOptionItem aOptItem = obj as AFImportOptionItem;
					if (null != aOptItem)
					{
						// The match is on the exact flag value. A stored mode that equals none of
						// the three items leaves the combo box with no selection.
						if (aOptItem.ImportMode == this.ExportOpts.EditMode)
						{
							this.editModeComboBox.SelectedItem = obj;
							break;
						}
					}
				}
			}
		}

		/// <summary>
		/// Updated option values from controls.
		/// </summary>
		protected void UpdateExportOptions()
		{
			if (this.exportOpts != null)
			{
				this.exportOpts.CreateOrUpdatePIPoints = this.EditOrCreatePITagsCheckBox.Checked;
				this.exportOpts.AutomaticallyCreateCategories = this.AutomaticallyCreateCategoriesCheckBox.Checked;
				this.exportOpts.PreserveUniqueIDs = this.PreserveUniqueIDsCheckBox.Checked;

				// If nothing is selected, the previous EditMode is kept rather than cleared.
				AFImportOptionItem aOptItem = this.editModeComboBox.SelectedItem as AFImportOptionItem;
				if (null != aOptItem)
				{
					this.exportOpts.EditMode = aOptItem.ImportMode;
				}

				// Persist options
				this.exportOpts.Save();
			}
		}
		#endregion

		private void editModeComboBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			AFImportOptionItem aOptItem = this.editModeComboBox.SelectedItem as AFImportOptionItem;
			// Keeping unique IDs only applies when the mode allows creation. In edit-only mode the
			// box is cleared as well as disabled, so a stale check is never saved.
			if (aOptItem != null && ((aOptItem.ImportMode & PIImportMode.AllowCreate) == PIImportMode.AllowCreate))
			{
				this.PreserveUniqueIDsCheckBox.Enabled = true;
			}
			else
			{
				this.PreserveUniqueIDsCheckBox.Checked = false;
				this.PreserveUniqueIDsCheckBox.Enabled = false;
			}
		}

        protected override void Dispose( bool disposing )
        {
            if( disposing && components != null )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// This method is required for Windows Forms designer support.
        /// Do not change the method contents inside the source code editor. The Forms designer might
        /// not be able to load this method if it was changed manually.
        /// </summary>
        private void InitializeComponent()
        {
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EditAFOptionsDialog));
			this.editOptionsOkBtn = new System.Windows.Forms.Button();
			this.editOptionsCancelBtn = new System.Windows.Forms.Button();
			this.editModeComboBox = new System.Windows.Forms.ComboBox();
			this.editModeLabel = new System.Windows.Forms.Label();
			this.AutomaticallyCreateCategoriesCheckBox = new System.Windows.Forms.CheckBox();
			this.EditOrCreatePITagsCheckBox = new System.Windows.Forms.CheckBox();
			this.PreserveUniqueIDsCheckBox = new System.Windows.Forms.CheckBox();
			this.SuspendLayout();
			// 
			// editOptionsOkBtn
			// 
			resources.ApplyResources(this.editOptionsOkBtn, "editOptionsOkBtn");
			this.editOptionsOkBtn.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.editOptionsOkBtn.Name = "editOptionsOkBtn";
			this.editOptionsOkBtn.UseVisualStyleBackColor = true;
			// 
			// editOptionsCancelBtn
			// 
			resources.ApplyResources(this.editOptionsCancelBtn, "editOptionsCancelBtn");
			this.editOptionsCancelBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.editOptionsCancelBtn.Name = "editOptionsCancelBtn";
			this.editOptionsCancelBtn.UseVisualStyleBackColor = true;
			// 
			// editModeComboBox
			// 
			resources.ApplyResources(this.editModeComboBox, "editModeComboBox");
			this.editModeComboBox.FormattingEnabled = true;
			this.editModeComboBox.Name = "editModeComboBox";
			this.editModeComboBox.SelectedIndexChanged += new System.EventHandler(this.editModeComboBox_SelectedIndexChanged);
			// 
			// editModeLabel
			// 
			resources.ApplyResources(this.editModeLabel, "editModeLabel");
			this.editModeLabel.Name = "editModeLabel";
			// 
			// AutomaticallyCreateCategoriesCheckBox
			// 
			resources.ApplyResources(this.AutomaticallyCreateCategoriesCheckBox, "AutomaticallyCreateCategoriesCheckBox");
			this.AutomaticallyCreateCategoriesCheckBox.Name = "AutomaticallyCreateCategoriesCheckBox";
			this.AutomaticallyCreateCategoriesCheckBox.UseVisualStyleBackColor = true;
			// 
			// EditOrCreatePITagsCheckBox
			// 
			resources.ApplyResources(this.EditOrCreatePITagsCheckBox, "EditOrCreatePITagsCheckBox");
			this.EditOrCreatePITagsCheckBox.Name = "EditOrCreatePITagsCheckBox";
			this.EditOrCreatePITagsCheckBox.UseVisualStyleBackColor = true;
			// 
			// PreserveUniqueIDsCheckBox
			// 
			resources.ApplyResources(this.PreserveUniqueIDsCheckBox, "PreserveUniqueIDsCheckBox");
			this.PreserveUniqueIDsCheckBox.Name = "PreserveUniqueIDsCheckBox";
			this.PreserveUniqueIDsCheckBox.UseVisualStyleBackColor = true;
			// 
			// EditAFOptionsDialog
			// 
			this.AcceptButton = this.editOptionsOkBtn;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.editOptionsCancelBtn;
			this.Controls.Add(this.PreserveUniqueIDsCheckBox);
			this.Controls.Add(this.AutomaticallyCreateCategoriesCheckBox);
			this.Controls.Add(this.EditOrCreatePITagsCheckBox);
			this.Controls.Add(this.editOptionsCancelBtn);
			this.Controls.Add(this.editOptionsOkBtn);
			this.Controls.Add(this.editModeLabel);
			this.Controls.Add(this.editModeComboBox);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "EditAFOptionsDialog";
			this.SaveWindowState = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.ResumeLayout(false);
			this.PerformLayout();

        }

		#endregion
	}

	#region Other Classes

	/// <summary>
	///  Wrap AF Import option type so we can populate it into a combo box
	/// </summary>
	internal class AFImportOptionItem
	{
		#region Fields

		private string itemText = string.Empty;
		private PIImportMode importModeValue;
		#endregion

		#region Constructors
		public AFImportOptionItem(string text, PIImportMode importMode)
		{
			this.itemText = text;
			this.importModeValue = importMode;
		}
		#endregion

		#region Overridden Methods
		public override string ToString()
		{
			return this.itemText;
		}
		#endregion

		#region Properties
		public PIImportMode ImportMode
		{
			get { return this.importModeValue; }
		}
		#endregion
	}

	/// <summary>
	///  Wrap time zone option type so we can populate it into a combo box
	/// </summary>
	internal class TimeZoneOptionItem
	{
		#region Fields

		private string itemText = string.Empty;
		private TimeZoneOptions timeZone;
		#endregion

		#region Constructors
		public TimeZoneOptionItem(string text, TimeZoneOptions timeZoneValue)
		{
			this.itemText = text;
			this.timeZone = timeZoneValue;
		}
		#endregion

		#region Overridden Methods
		public override string ToString()
		{
			return this.itemText;
		}
		#endregion

		#region Properties
		public TimeZoneOptions TimeZone
		{
			get { return this.timeZone; }
		}
		#endregion
	}

	/// <summary>
	/// Export tool strip settings/options
	/// </summary>
	internal class ExportSettings : BuilderSettings
	{
		#region Constants

		// Default Export option values
		const bool kbEnableDeletionDefault = false;
		/// <summary>
		/// Every flag defaults to off. The edit mode defaults to both create and update, which is
		/// the first item in the dialog's combo box.
		/// </summary>
		const bool kbCreateOrUpdatePIPointsDefault = false;
		const bool kbAutomaticallyCreateCategoriesDefault = false;
		const bool kbPreserveUniqueIDsDefault = false;

		const PIImportMode kpEditModeDefault = PIImportMode.AllowUpdate | PIImportMode.AllowCreate;
		#endregion

		#region Fields

		private bool loading;

		private bool enableDeletion;
		private bool createOrUpdatePIPoints;
		private bool automaticallyCreateCategories;
		private bool preserveUniqueIDs;

		private PIImportMode editMode = kpEditModeDefault;
		#endregion

		#region Construction
		/// <summary>
		/// Creates new export settings instance without a registry key.
		/// </summary>
		internal ExportSettings()
			: this(string.Empty)
		{
		}

		/// <summary>
		/// Creates a new export settings instance.
		/// </summary>
		/// <param name="regKeyName">The registry key name for persisted settings.</param>
		internal ExportSettings(string regKeyName)
			: base(regKeyName)
		{
		}
		#endregion

		#region Properties

		/// <summary>
		/// Get/Set value for checking if categories are created automatically.
		/// </summary>
		internal bool AutomaticallyCreateCategories
		{
			get { return this.automaticallyCreateCategories; }
			set
			{
				// While Load is running, the loading flag stops values read from storage from
				// marking the settings as changed.
				if ((this.loading == false) && (value != this.automaticallyCreateCategories))
				{
					IsDirty = true;
				}
				this.automaticallyCreateCategories = value;
			}
		}

		/// <summary>
		/// Get/Set value for checking if PI points are created or updated.
		/// </summary>
		internal bool CreateOrUpdatePIPoints
		{
			get { return this.createOrUpdatePIPoints; }
			set
			{
				if ((this.loading == false) && (value != this.createOrUpdatePIPoints))
				{
					IsDirty = true;
				}
				this.createOrUpdatePIPoints = value;
			}
		}

		/// <summary>
		/// Get/Set value for checking if unique IDs are preserved.
		/// </summary>
		internal bool PreserveUniqueIDs
		{
			get { return this.preserveUniqueIDs; }
			set
			{
				// Unlike the other options, this setter never marks the settings dirty, and the
				// value is not persisted by Save or restored by Load.
				this.preserveUniqueIDs = value;
			}
		}

		/// <summary>
		/// Get/Set value for checking if deletion is enabled.
		/// </summary>
		internal bool EnableDeletion
		{
			get { return this.enableDeletion; }
			set
			{
				if ((this.loading == false) && (value != this.enableDeletion))
				{
					IsDirty = true;
				}
				this.enableDeletion = value;
			}
		}

		/// <summary>
		/// Get/Set value for edit mode
		/// </summary>
		internal PIImportMode EditMode
		{
			get { return this.editMode; }
			set
			{
				if ((this.loading == false) && (value != this.editMode))
				{
					IsDirty = true;
				}
				this.editMode = value;
			}
		}

		#endregion
		
		#region Load/Save
		/// <summary>
		/// Load settings from persisted state.
		/// </summary>
		/// <param name="regKeyName">The registry key name to use to store the settings path.</param>
		internal override void Load(string regKeyName)
		{
			try
			{
				// The loading flag is set before base.Load and is reset in finally, so an
				// exception during loading cannot leave the dirty tracking switched off.
				this.loading = true;
				base.Load(regKeyName);

				// With an empty key, only base.Load runs, and the fields keep their defaults.
				if (string.IsNullOrEmpty(regKeyName) == false)
				{
					this.AutomaticallyCreateCategories = UserSettings.GetBool(regKeyName, NonTranslatable.LABEL_AutomaticallyCreateCategoriesRegValue, kbAutomaticallyCreateCategoriesDefault);
					this.CreateOrUpdatePIPoints = UserSettings.GetBool(regKeyName, NonTranslatable.LABEL_CreateOrUpdatePIPointsRegValue, kbCreateOrUpdatePIPointsDefault);
					this.EnableDeletion = UserSettings.GetBool(regKeyName, NonTranslatable.LABEL_EnableDeletionRegValue, kbEnableDeletionDefault);
					// The stored integer is cast straight back to the flags enum without being
					// checked.
					this.EditMode = (PIImportMode)UserSettings.GetInt(regKeyName, NonTranslatable.LABEL_EditModeRegValue, (int)kpEditModeDefault);
				}
			}
			finally
			{
				this.loading = false;
			}
		}

		/// <summary>
		/// Save settings up to persisted state.
		/// </summary>
		internal override void Save()
		{
			// Without a key name, nothing is written here and only base.Save runs.
			if (string.IsNullOrEmpty(this.PersistRegKeyName) == false)
			{
				UserSettings.SaveBool(this.PersistRegKeyName, NonTranslatable.LABEL_AutomaticallyCreateCategoriesRegValue, AutomaticallyCreateCategories);
				UserSettings.SaveBool(this.PersistRegKeyName, NonTranslatable.LABEL_CreateOrUpdatePIPointsRegValue, CreateOrUpdatePIPoints);
				UserSettings.SaveBool(this.PersistRegKeyName, NonTranslatable.LABEL_EnableDeletionRegValue, EnableDeletion);
				UserSettings.SaveInt(this.PersistRegKeyName, NonTranslatable.LABEL_EditModeRegValue, (int)EditMode);
            }
            base.Save();
		}
		#endregion
	}
	#endregion
}
