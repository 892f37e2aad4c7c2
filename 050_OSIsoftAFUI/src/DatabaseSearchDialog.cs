/*
 * Lets the user pick a PI System in a picker and one of its databases from a view control, then
 * accept it with OK or a double-click. Setting the PISystem property is the central path: it syncs
 * the picker, checks the connection, and resets or keeps the chosen database. It may refresh and
 * connect the system, and then calls SetConnected, which sets server feature flags, button states
 * and the database list. Selection events from the view keep mDatabase, the toolbar and the OK
 * button in step. Security editing is only flagged by the toolbar and runs later in
 * HandlePostProcessEvent. A second dialog edits a copy of a DataTable in a grid and keeps the
 * edited copy only on OK.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using System.Data;

namespace OSIsoft.AF.UI
{
	/// <remarks>This control is tightly coupled to the PISystemPicker.
	/// Any changes/updates to the PISystemPicker will effect this control.
	/// </remarks>
	[Guid("F6A2B581-F55B-4254-9C0D-D66AAC993FBD")]
	public class DatabaseSearchDialog : AFDialogForm
	{
		/// <summary>
		/// InitializeComponent also uses this as the form Name, so the grid settings keyed by Name
		/// and the saved PI System from FullRegistryLocation share one registry location.
		/// </summary>
		private const string ksDatabaseSearchDialogPath = "DatabaseSearchDialog";
		#region Private variables

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Pending request to open the security editor; set through EditSecurity and cleared in
		/// HandlePostProcessEvent before the editor opens.
		/// </summary>
		protected bool mEditSecurity;
		protected bool mMultiSelect = false;
		/// <summary>
		/// Passed into every AFSetObject call, so changing it affects the next time the list is
		/// loaded.
		/// </summary>
		private ShowConfigurationDatabase mShowConfigurationDatabase = ShowConfigurationDatabase.AdminOnly;
		#endregion

		#region Constructors
		public DatabaseSearchDialog()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			toolStrip1.ImageScalingSize = AFOperations.ScaleSize(new Size(16, 16));

			// Name was already set to ksDatabaseSearchDialogPath by InitializeComponent, so this
			// must run after it.
			afViewControl.GridRegistryLocation = Name;
			// Search dialogs always show a limited number of items
			// Paging makes no sense!
			afViewControl.DoNotApplyGridPaging = true;

			// set the default registry key name
			SetDefaultRegistryKey();
		}
		#endregion

		#region Designer Properties
		private AFMenu mAFMenu = null;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Button btnClose;
		private AFViewControl afViewControl;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.MainMenu mainMenu1;
		private PISystemPicker afSystemPicker;
		private System.Windows.Forms.ToolStrip toolStrip1;
		private System.Windows.Forms.ToolStripButton btnNewDatabase;
		private System.Windows.Forms.ToolStripButton btnProperties;
		private System.Windows.Forms.ToolStripButton btnDeleteDatabase;
		private System.Windows.Forms.ToolStripButton btnEditSecurity;

		[System.ComponentModel.DefaultValue(ShowConfigurationDatabase.AdminOnly)]
		[System.ComponentModel.Bindable(true),
		System.ComponentModel.Browsable(true),
		System.ComponentModel.Category("AF")]
		public ShowConfigurationDatabase ShowConfigurationDatabase
		{
			get => mShowConfigurationDatabase;
			set => mShowConfigurationDatabase = value;
		}
		#endregion

		private void afSystemPicker_SelectionChange(object sender, SelectionChangeEventArgs e)
		{
			// Picker events raised while Initializing is true are ignored, so populating the
			// picker does not feed back into the PISystem setter.
			if (Initializing)
			{
				return;
			}

			// A selection that is not a PISystem becomes null, which clears the dialog's system.
			PISystem system = e.SelectedObject as PISystem;

			PISystem = system;
		}

		private void EnableDBSpecificButtons(bool enable)
		{
			EnableDeleteButton(enable);
			btnProperties.Enabled = enable;
		}

		/// <summary>
		/// Delete is enabled only when a system and a database are both known, the dialog is not
		/// ReadOnly and AFHelper.CanDelete agrees; otherwise it is forced off.
		/// </summary>
		private void EnableDeleteButton(bool enable)
		{
			if (PISystem != null && mDatabase != null)
			{
				btnDeleteDatabase.Enabled = enable && !ReadOnly && AFHelper.CanDelete(mDatabase, AFMenu.MenuCommand.Delete, PISystem.Databases);
			}
			else
			{
				btnDeleteDatabase.Enabled = false;
			}
		}

		private void afViewCtrl_ItemDoubleClick(object sender, SelectionChangeEventArgs e)
		{
			// A double-click on something other than a database clears mDatabase and leaves the
			// dialog open; a database sets DialogResult, which closes the modal form with OK.
			mDatabase = e.SelectedObject as AFDatabase;

			EnableDBSpecificButtons(mDatabase != null);

			if (mDatabase != null)
				DialogResult = DialogResult.OK;
		}

		private void afViewCtrl_ItemSelected(object sender, SelectionChangeEventArgs e)
		{
			if (e.SelectedObject != null)
			{
				mDatabase = e.SelectedObject as AFDatabase;
				
				EnableDBSpecificButtons(mDatabase != null);

				SetOKEnabled();
			}
			else
			{
				// An empty selection clears the database and disables OK directly, without
				// consulting SetOKEnabled.
				mDatabase = null;

				EnableDBSpecificButtons(false);
				btnOK.Enabled = false;
			}
		}

		private void afViewCtrl_MenuOpening(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Items are collected first and removed after the loop, so the menu collection is not
			// changed while it is enumerated.
			List<ToolStripItem> removeItemList = new List<ToolStripItem>(afViewControl.ContextMenuStrip.Items.Count);
			bool bIsSeparator = false;
			bool bFoundNewDB = false;

			foreach (ToolStripItem tsItem in afViewControl.ContextMenuStrip.Items)
			{
				ToolStripMenuItem item = tsItem as ToolStripMenuItem;

				// menu items that are always removed from this view
				if (item != null)
				{
					// Refresh and Multiselect are removed in every mode, and the continue skips
					// the separator tracking below.
					if (item.MergeIndex == (int)AFMenu.MenuCommand.Refresh || item.MergeIndex == (int)AFMenu.MenuCommand.Multiselect)
					{
						removeItemList.Add(tsItem);
						continue;
					}
				}

				// Remove specific menu items in ReadOnly mode
				if (item != null && ReadOnly)
				{
					if (item.MergeIndex == (int)AFMenu.MenuCommand.Delete || item.MergeIndex == (int)AFMenu.MenuCommand.Paste ||
					   item.MergeIndex == (int)AFMenu.MenuCommand.SelectAll || item.MergeIndex == (int)AFMenu.MenuCommand.Cut ||
					   item.MergeIndex == (int)AFMenu.MenuCommand.New)
					{
						removeItemList.Add(tsItem);
						continue;
					}
				}

				bool bMenuIsSeparator = (tsItem is ToolStripSeparator);
				
				// The second of two adjacent separators is dropped. With [Copy, Sep, Refresh, Sep,
				// Properties], Refresh is skipped without resetting bIsSeparator, so the second
				// Sep follows a separator and is removed.
				if (bIsSeparator && bMenuIsSeparator)
				{
					removeItemList.Add(tsItem);
				}
				bIsSeparator = bMenuIsSeparator;

				if (item != null)
				{
					if (item.MergeIndex == (int)AFMenu.MenuCommand.NewDatabase)
						bFoundNewDB = true;
				}
			}

			foreach (ToolStripItem i in removeItemList)
			{
				afViewControl.ContextMenuStrip.Items.Remove(i);
			}

			//don't add new DB menu if we don't have permission to create a new DB
			if (!bFoundNewDB && !ReadOnly)
			{
				AFMenu menu = afViewControl.ContextMenuStrip as AFMenu;

				if (menu != null)
				{
					PISystem system = AFHelper.GetPISystem(PISystem);

					if(!AFHelper.IsSecurityReadOnly(system) && !AFHelper.IsSecurityReadOnly(system.Databases))
					{
						afViewControl.ContextMenuStrip.Items.Insert(0, menu.GetMenuItem(AFMenu.MenuCommand.NewDatabase));						
					}
				}
			}

			// remove trailing separator
			if (afViewControl.ContextMenuStrip.Items.Count > 0)
			{
				// Only one trailing separator is removed, so a menu ending in two separators keeps
				// one.
				if (afViewControl.ContextMenuStrip.Items[afViewControl.ContextMenuStrip.Items.Count - 1] is ToolStripSeparator)
					afViewControl.ContextMenuStrip.Items.RemoveAt(afViewControl.ContextMenuStrip.Items.Count - 1);
			}
		}

		protected override void EndShowDialog(DialogResult dr)
		{
			// Runs Cleanup when the dialog ends, which stores the chosen system name.
			Cleanup();
		}

		protected override void Cleanup()
		{
			base.Cleanup();

			if (PISystem != null)
			{
				// Saved under the ksPISystem value of FullRegistryLocation; nothing is saved when
				// no system is set.
				UserSettings.SaveRegistryString(FullRegistryLocation, ksPISystem, PISystem.Name);
			}
		}

		protected override void OnLoad(System.EventArgs e)
		{
			base.OnLoad(e);

			// ReadOnly is applied here as well as in SetConnected and the menu handler, so toolbar
			// changes happen on load.
			if (ReadOnly)
			{
				btnNewDatabase.Enabled = false;
				btnDeleteDatabase.Enabled = false;
				afViewControl.ReadOnly = true;
			}

			if (afViewControl != null)
			{
				afViewControl.ItemSelected += new ItemSelectedEventHandler(afViewCtrl_ItemSelected);
				afViewControl.ItemDoubleClick += new ItemDoubleClickEventHandler(afViewCtrl_ItemDoubleClick);

				if (afViewControl.ContextMenuStrip != null)
					afViewControl.ContextMenuStrip.Opening += new CancelEventHandler(afViewCtrl_MenuOpening);
			}
			if (afSystemPicker != null)
			{
				afSystemPicker.SelectionChange += new SelectionChangeEventHandler(afSystemPicker_SelectionChange);
			}
			// Sets the initial OK state from whatever database and selection exist before any user
			// action.
			SetOKEnabled();
		}

		protected override string FullRegistryLocation
		{
			get
			{
				return ksDatabaseSearchDialogPath;
			}
		}

		protected override void InitializeShowDialog()
		{
			// Set the properties of the dialog box
			afViewControl.MultiSelect = MultiSelect;

			// A preset Database moves the picker to its own system before the PISystem fallback
			// below.
			if (Database != null)
				afSystemPicker.PISystem = Database.PISystem;

			// The PISystem getter may already return the default from mPISystems, so the registry
			// is read only when that is null too.
			if (PISystem == null)
				PISystem = GetPISystemFromRegistry();

			// Without a connected system the view shows the DatabasesOnly placeholder; errors
			// while loading it are swallowed so the dialog still opens.
			if (PISystem == null || !PISystem.ConnectionInfo.IsConnected)
			{
				try
				{
					afViewControl.AFSetObject(AFIdentity.DatabasesOnly,
						null, null, mShowConfigurationDatabase);
					if (mDatabase != null)
					{
						afViewControl.AFSelection = mDatabase;
					}
				}
				catch
				{ }
			}

			if (PISystem != null)
			{
				if (!PISystem.Equals(afSystemPicker.AFSelection))
				{
					afSystemPicker.PISystem = PISystem;
				}
				AddEvent(PISystem);
			}
			else
				afSystemPicker.Selection = String.Empty;
			// Always ends with SetConnected, so buttons and the list match the final system.
			SetConnected();
		}

		protected override void HandlePostProcessEvent()
		{
			base.HandlePostProcessEvent();

			// The form may have been closed before the deferred work runs, so nothing is touched
			// once it is disposed.
			if (IsDisposed)
				return;

			if (EditSecurity)
			{
				// The flag is cleared before the editor opens, so the request is handled only
				// once.
				EditSecurity = false;
				EditPISystemSecurity();
			}
		}

		/// <summary>
		/// All picker features are switched together; the EnablePISystem getter reports only the
		/// picker's Enabled value.
		/// </summary>
		private void PISystemEnableChange(bool bEnabled)
		{
			afSystemPicker.Enabled = bEnabled;
			afSystemPicker.EnableComboBox = bEnabled;
			afSystemPicker.EnableDelete = bEnabled;
			afSystemPicker.EnableFind = bEnabled;
			afSystemPicker.EnableList = bEnabled;
			afSystemPicker.EnableNavigation = bEnabled;
			afSystemPicker.EnableNew = bEnabled;
			afSystemPicker.EnableProperties = bEnabled;
		}

		public bool EnablePISystem
		{
			get { return afSystemPicker.Enabled; }

			set { PISystemEnableChange(value); }
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		 Bindable(false),
		 Browsable(false)]
		public override PISystem PISystem
		{
			get
			{
				// Lazily defaults to mPISystems.DefaultPISystem and caches it in mPISystem; an
				// exception while reading it yields null.
				if (mPISystem != null)
					return mPISystem;

				try
				{
					//Default to the PI System in this list
					if (mPISystems != null && mPISystems.Count > 0)
						mPISystem = mPISystems.DefaultPISystem;
				}
				catch
				{
					mPISystem = null;
				}

				return mPISystem;
			}
			set
			{
				// Deleted systems are ignored, but null is accepted to clear the selection.
				if (value != null && value.IsDeleted)
					return;

				if (mPISystem != value)
				{
					mPISystem = value;
					if (afSystemPicker.PISystem != value)
					{
						if (value != null)
							afSystemPicker.Selection = value.Name;
						else
							afSystemPicker.Selection = String.Empty;
					}
					

					AddEvent(mPISystem);

					// Any error reading the connection state counts as disconnected.
					bool connected = false;
					try
					{
						if (mPISystem != null)
							connected = mPISystem.ConnectionInfo.IsConnected;
					}
					catch { }


					// Connected with a database from another system switches to that system's
					// default database. Disconnected or no database clears the selection.
					// Connected with a database on the same system keeps it.
					if (connected && mDatabase != null && mDatabase.PISystem != mPISystem)
					{
						try
						{
							mDatabase = mPISystem.Databases.DefaultDatabase;
							EnableDBSpecificButtons(mDatabase != null);
							SetOKEnabled();
						}
						catch { }
					}
					else if (!connected || mDatabase == null)
					{
						mDatabase = null;
						
						EnableDBSpecificButtons(mDatabase != null);
						SetOKEnabled();
					}


					if (connected)
					{
						try
						{
							// Refresh and connect run only when there is no collective or its
							// collective has no unsaved changes.
							if (mPISystem.Collective == null || !mPISystem.Collective.IsDirty)
							{
								mPISystem.Refresh();

								ConnectPISystem();
							}
						}
						catch { }
					}
				}

				// Runs even when the value did not change, so assigning the same system still
				// refreshes the buttons and list.
				SetConnected();
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
			 Bindable(false),
			 Browsable(false)]
		public override AFDatabase Database
		{
			get { return base.Database; }
			set
			{
				// Compares against the field, so assigning the current database skips the refresh
				// and connect.
				if (mDatabase != value)
				{
					base.Database = value;

					// A new database on a connected system refreshes the server list and the
					// system, then reconnects, which calls SetConnected.
					if (PISystem != null && PISystem.ConnectionInfo.IsConnected)
					{
						PISystems systems = new PISystems();
						systems.Refresh(false);
						PISystem.Refresh();

						ConnectPISystem();
					}
				}
			}
		}

		/// <summary>
		/// Used to control multi-select on the list contained within the dialog.
		/// </summary>
		/// <value>True if multiselect enabled, otherwise False</value>
		/// <remarks>The application can control whether or not multiple items can be selected
		/// within the list of the dialog.</remarks>
		[Description("Used to control multi-select on the list contained within the dialog.")]
		[Category("AF")]
		[Bindable(false),
		DefaultValue(false),
		Browsable(true)]
		public virtual bool MultiSelect
		{
			get { return mMultiSelect; }
			set { mMultiSelect = value; }
		}

		#region Dispose
		/// <summary>
		/// Also disposes mAFMenu, which DatabaseSearchDialog_Load created to provide toolbar
		/// images.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// clean up any resources being used
			if (disposing)
			{
				if (mAFMenu != null)
				{
					mAFMenu.Dispose();
					mAFMenu = null;
				}

				if (components != null)
					components.Dispose();
			}

			base.Dispose(disposing);
		}
		#endregion

		#region Private Methods
		private void UpdateViewControl()
		{
			if (PISystem != null)
			{
				if (PISystem.ConnectionInfo.IsConnected)
				{
					// The Databases collection is set only when it is not already the view's
					// object; the current database is still reselected.
					if (!object.Equals(afViewControl.AFObject, PISystem.Databases))
					{
						afViewControl.AFSetObject(PISystem.Databases, null, null, mShowConfigurationDatabase);
					}
				
					if (mDatabase != null)
					{
						afViewControl.AFSelection = mDatabase;
					}
				}
				else
				{
					// A disconnected or missing system shows the DatabasesOnly placeholder instead
					// of a server's databases.
					afViewControl.AFSetObject(AFIdentity.DatabasesOnly, null, null, mShowConfigurationDatabase);
				}
			}
			else
			{
				afViewControl.AFSetObject(AFIdentity.DatabasesOnly,
					null, null, mShowConfigurationDatabase);
			}
		}

		private void ConnectPISystem()
		{
			if (PISystem != null)
			{
				// Connects this dialog's current system and then updates the controls through
				// SetConnected.
				AFOperations.Connect(this, PISystem, true);
			}
			SetConnected();
		}
		#endregion
			
		#region Protected Methods
		protected void SetOKEnabled()
		{
			// OK needs both a valid mDatabase and a non-null selection in the view.
			btnOK.Enabled = AFFormBase.AFValid(mDatabase) && (((afViewControl.AFSelection != null)));
		}

		protected override void SetConnected()
		{
			try
			{
				if (PISystem != null)
				{

					if (PISystem != null && PISystem.ConnectionInfo.IsConnected)
					{
						// These flags are set on AFOperations rather than on this dialog, from the
						// connected server's supported features.
						AFOperations.ServerSupportsExcludedAndHidden = PISystem.Supports(PISystemFeatures.ExcludedAndHidden);
						AFOperations.ServerSupportsTraits = PISystem.Supports(PISystemFeatures.Traits);
						AFOperations.ServerSupportsModifyAttributeDescription = PISystem.Supports(PISystemFeatures.ModifyAttributeDescription);
						AFOperations.ServerSupportsBaseTemplateOnly = PISystem.Supports(PISystemFeatures.BaseTemplateOnly);

						afViewControl.Enabled = true;
						// New Database depends only on ReadOnly here, while Delete also needs a
						// database and permission.
						btnNewDatabase.Enabled = !ReadOnly;
						EnableDBSpecificButtons(mDatabase != null);
						btnEditSecurity.Enabled = true;

						SetOKEnabled();
					}
					else
					{
						afViewControl.Enabled = false;
						btnNewDatabase.Enabled = false;
						EnableDBSpecificButtons(false);
						btnOK.Enabled = false;
						btnEditSecurity.Enabled = false;
					}
				}
				else
				{
					afViewControl.Enabled = false;
					btnNewDatabase.Enabled = false;
					EnableDBSpecificButtons(false);
					btnOK.Enabled = false;
					btnEditSecurity.Enabled = false;
				}
				// The list is reloaded after the button states; an exception skips it and leaves
				// every control disabled.
				UpdateViewControl();
			}
			catch
			{
				afViewControl.Enabled = false;
				btnNewDatabase.Enabled = false;
				EnableDBSpecificButtons(false);
				btnOK.Enabled = false;
				btnEditSecurity.Enabled = false;
			}
		}

		private void menuItemNew_Click(object sender, System.EventArgs e)
		{
			try
			{
				// With no system, PISystem.Databases throws and the catch swallows it, so the
				// click does nothing.
				AFDatabase newDatabase = AFOperations.PerformCommand(this, AFMenu.MenuCommand.NewDatabase, PISystem.Databases, null, null) as AFDatabase;
				if (newDatabase != null)
				{
					// Selecting the created database raises ItemSelected, which updates mDatabase
					// and OK.
					afViewControl.AFSelection = newDatabase;
				}
			}
			catch
			{
			}
		}

		private void menuItemDelete_Click(object sender, System.EventArgs e)
		{
			try
			{
				// Delete and Properties go through the view's own menu commands, acting on its
				// current selection.
				afViewControl.MenuSelect(AFMenu.MenuCommand.Delete);
			}
			catch
			{
			}
		}

		private void menuItemProperties_Click(object sender, System.EventArgs e)
		{
			try
			{
				afViewControl.MenuSelect(AFMenu.MenuCommand.Properties);
			}
			catch
			{
			}
		}


		private void DatabaseSearchDialog_Load(object sender, System.EventArgs e)
		{
			if (mAFMenu == null)
				mAFMenu = new AFMenu();

			// Toolbar icons are taken from the AFMenu items for the same commands, so the toolbar
			// and the menu look alike.
			btnNewDatabase.Image = mAFMenu.GetMenuItem(AFMenu.MenuCommand.NewDatabase).Image;
			btnDeleteDatabase.Image = mAFMenu.GetMenuItem(AFMenu.MenuCommand.Delete).Image;
			btnProperties.Image = mAFMenu.GetMenuItem(AFMenu.MenuCommand.Properties).Image;
			btnEditSecurity.Image = mAFMenu.GetMenuItem(AFMenu.MenuCommand.EditSecurity).Image;
		}

		private void btnEditDatabasesSecurity_Click(object sender, System.EventArgs e)
		{
			// Only flags the request; the editor opens later from HandlePostProcessEvent.
			EditSecurity = true;
		}

		protected void EditPISystemSecurity()
		{
			if (PISystem == null)
				return;

			try
			{
				Cursor = Cursors.WaitCursor;
				// Edits the security of the PI System itself as owner; a failure is shown under
				// the Edit Security menu text, and the finally block restores the cursor in every
				// case.
				AFOperations.EditSecurity(this, PISystem, AFSecurityItem.SecOwner,
					IsSecurityReadOnly);
			}
			catch (Exception exception)
			{
				DrawingHelper.DisplayErrorMessage(this,
					AFMenu.GetMenuText(AFMenu.MenuCommand.EditSecurity, true), null,
					exception);
			}
			finally
			{
				Cursor = Cursors.Default;
			}
		}

		protected bool EditSecurity
		{
			get { return mEditSecurity; }
			set
			{
				mEditSecurity = value;

				// Setting true also requests post-processing; setting false only clears the flag.
				if (value == true)
					SetPostProcessEvent();
			}
		}
		#endregion

		/// <summary>
		/// This method is overridden to display this help page for this form.
		/// The F1 help key opens the help topic of this dialog in the AF help file.
		/// </summary>
		/// <param name="hevent">Help event arguments for the help event that should be displayed.</param>
		protected override void OnHelpRequested(HelpEventArgs hevent)
		{
			base.OnHelpRequested(hevent);

			// A handler that already marked the event handled keeps this topic from opening.
			if (hevent.Handled == true)
				return;

			AFHelp.ShowHelpTopic("AF.chm", "GUID-2AB089A6-5346-42CB-ACE5-521B842CAF11.html");
			hevent.Handled = true;
		}

		#region Designer generated code
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DatabaseSearchDialog));
			this.label1 = new System.Windows.Forms.Label();
			this.btnClose = new System.Windows.Forms.Button();
			this.afViewControl = new OSIsoft.AF.UI.AFViewControl();
			this.label2 = new System.Windows.Forms.Label();
			this.btnOK = new System.Windows.Forms.Button();
			this.mainMenu1 = new System.Windows.Forms.MainMenu(this.components);
			this.afSystemPicker = new OSIsoft.AF.UI.PISystemPicker();
			this.toolStrip1 = new System.Windows.Forms.ToolStrip();
			this.btnNewDatabase = new System.Windows.Forms.ToolStripButton();
			this.btnDeleteDatabase = new System.Windows.Forms.ToolStripButton();
			this.btnProperties = new System.Windows.Forms.ToolStripButton();
			this.btnEditSecurity = new System.Windows.Forms.ToolStripButton();
			this.toolStrip1.SuspendLayout();
			this.SuspendLayout();
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// btnClose
			// 
			resources.ApplyResources(this.btnClose, "btnClose");
			this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnClose.Name = "btnClose";
			// 
			// afViewControl
			// 
			resources.ApplyResources(this.afViewControl, "afViewControl");
			this.afViewControl.BackColor = System.Drawing.SystemColors.Control;
			this.afViewControl.DisplayPathLabel = false;
			this.afViewControl.HelpContext = 0;
			this.afViewControl.MultiSelect = false;
			this.afViewControl.Name = "afViewControl";
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// btnOK
			// 
			resources.ApplyResources(this.btnOK, "btnOK");
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.Name = "btnOK";
			// 
			// afSystemPicker
			// 
			resources.ApplyResources(this.afSystemPicker, "afSystemPicker");
			this.afSystemPicker.Cursor = System.Windows.Forms.Cursors.Default;
			this.afSystemPicker.LoginPromptSetting = OSIsoft.AF.UI.PISystemPicker.LoginPromptSettingOptions.Default;
			this.afSystemPicker.Name = "afSystemPicker";
			this.afSystemPicker.ShowBegin = false;
			this.afSystemPicker.ShowDelete = false;
			this.afSystemPicker.ShowEnd = false;
			this.afSystemPicker.ShowFind = false;
			this.afSystemPicker.ShowNavigation = false;
			this.afSystemPicker.ShowNew = false;
			this.afSystemPicker.ShowNext = false;
			this.afSystemPicker.ShowPrevious = false;
			// 
			// toolStrip1
			// 
			this.toolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btnNewDatabase,
            this.btnDeleteDatabase,
            this.btnProperties,
            this.btnEditSecurity});
			resources.ApplyResources(this.toolStrip1, "toolStrip1");
			this.toolStrip1.Name = "toolStrip1";
			// 
			// btnNewDatabase
			// 
			resources.ApplyResources(this.btnNewDatabase, "btnNewDatabase");
			this.btnNewDatabase.Name = "btnNewDatabase";
			this.btnNewDatabase.Click += new System.EventHandler(this.menuItemNew_Click);
			// 
			// btnDeleteDatabase
			// 
			resources.ApplyResources(this.btnDeleteDatabase, "btnDeleteDatabase");
			this.btnDeleteDatabase.Name = "btnDeleteDatabase";
			this.btnDeleteDatabase.Click += new System.EventHandler(this.menuItemDelete_Click);
			// 
			// btnProperties
			// 
			resources.ApplyResources(this.btnProperties, "btnProperties");
			this.btnProperties.Name = "btnProperties";
			this.btnProperties.Click += new System.EventHandler(this.menuItemProperties_Click);
			// 
			// btnEditSecurity
			// 
			resources.ApplyResources(this.btnEditSecurity, "btnEditSecurity");
			this.btnEditSecurity.Name = "btnEditSecurity";
			this.btnEditSecurity.Click += new System.EventHandler(this.btnEditDatabasesSecurity_Click);
			// 
			// DatabaseSearchDialog
			// 
			this.AcceptButton = this.btnOK;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnClose;
			this.Controls.Add(this.toolStrip1);
			this.Controls.Add(this.afSystemPicker);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.afViewControl);
			this.Controls.Add(this.btnClose);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.label2);
			this.MaximizeBox = false;
			this.Menu = this.mainMenu1;
			this.MinimizeBox = false;
			this.Name = ksDatabaseSearchDialogPath;
			this.Load += new System.EventHandler(this.DatabaseSearchDialog_Load);
			this.toolStrip1.ResumeLayout(false);
			this.toolStrip1.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}


	/// <summary>
	/// Shows a copy of a DataTable in an editable grid; the copy replaces the stored table only
	/// when the user confirms.
	/// </summary>
	[Guid("5D798F43-EF90-4380-B8A0-FC44B7FB7A87")]
	internal class AFDataGridDialog : AFFormBase, IAFDataGridDialog
	{
		/// <summary>
		/// Holds the table to edit; after OK it is the grid's edited copy, not the table passed in.
		/// </summary>
		private object mDataTable;

		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnClose;
		private System.Windows.Forms.DataGridView dataGrid;
		private System.ComponentModel.Container components = null;

		public AFDataGridDialog()
		{
			InitializeComponent();
			SetDefaultRegistryKey();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		public object DataTableObject
		{
			get { return mDataTable; }
			set { mDataTable = value; }
		}

		protected override void ReadOnlyUpdated(bool bReadOnly)
		{
			base.ReadOnlyUpdated(bReadOnly);
			if (dataGrid != null)
			{
				// Read-only also hides the new-row line, so rows can't be added.
				dataGrid.ReadOnly = bReadOnly;
				dataGrid.AllowUserToAddRows = !bReadOnly;
			}
		}

		public bool IsDataTable(object InDataTable)
		{
			return InDataTable is DataTable;
		}

		/// <summary>
		/// The result is marshaled as a 32-bit integer for COM callers. An IWin32Window argument is
		/// treated as the owner, and the table comes from DataTableObject. Any other non-null
		/// argument must itself be a DataTable, or the dialog returns Cancel without showing.
		/// </summary>
		[return: MarshalAs(UnmanagedType.I4)]
		public DialogResult ShowDialog([Optional] object InDataTable)
		{
			DataTable clonedTable = null;
            IWin32Window raw = InDataTable as IWin32Window;

			if (raw != null)
			{
				InDataTable = mDataTable;
			}
			if (InDataTable != null)
			{
				if (InDataTable is DataTable)
				{
					clonedTable = (InDataTable as DataTable);
				}
			}
			else
			{
				// Only a null argument falls back to the stored table; a non-DataTable, non-window
				// argument does not.
				if (mDataTable != null)
				{
					if (mDataTable is DataTable)
					{
						clonedTable = (mDataTable as DataTable);
					}
				}
			}
			if (clonedTable == null)
			{
				return DialogResult.Cancel;
			}
			// The grid edits a copy, so Cancel leaves the source table unchanged.
			DataTable copyTable = clonedTable.Copy();
			dataGrid.DataSource = copyTable;
			// raw is null unless the argument was a window, so the dialog is shown with no
			// explicit owner.
			DialogResult result = base.ShowDialog(raw);
			if (result == DialogResult.OK)
			{
				mDataTable = dataGrid.DataSource;
			}
			return result;
		}

		private void btnOK_Click(object sender, System.EventArgs e)
		{
			// Stores the grid's table and closes with OK; ShowDialog then stores the grid's
			// DataSource again.
			DataTableObject = dataGrid.DataSource as DataTable;
			DialogResult = DialogResult.OK;
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AFDataGridDialog));
			this.btnOK = new System.Windows.Forms.Button();
			this.btnClose = new System.Windows.Forms.Button();
			this.dataGrid = new System.Windows.Forms.DataGridView();
			((System.ComponentModel.ISupportInitialize)(this.dataGrid)).BeginInit();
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
			// dataGrid
			// 
			resources.ApplyResources(this.dataGrid, "dataGrid");
			this.dataGrid.Name = "dataGrid";
			// 
			// AFDataGridDialog
			// 
			this.AcceptButton = this.btnOK;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnClose;
			this.Controls.Add(this.dataGrid);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnClose);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AFDataGridDialog";
			this.ShowIcon = false;
			((System.ComponentModel.ISupportInitialize)(this.dataGrid)).EndInit();
			this.ResumeLayout(false);

		}
	}
	
}
