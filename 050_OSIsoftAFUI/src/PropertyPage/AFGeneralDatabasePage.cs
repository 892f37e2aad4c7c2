/*
 * Shows and edits an AF database's name, description and default PI data server, and can import a
 * library into a database that has no templates or categories yet. Assigning AFDatabase unhooks
 * the old events, stores the object through the base class, fills the controls and then hooks
 * events for the new object. Edits follow one of two paths. In immediate mode each control's
 * Validating or Commit handler calls UpdateName, UpdateDescription or UpdateDefaultDataServer to
 * write at once. Otherwise the handlers only mark the page dirty, and Save writes every field
 * later. Writes are bracketed by SaveInitializingState(true) and a RestoreInitializingState in
 * finally, so the state is restored even when a write throws.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Globalization;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Collective;
using OSIsoft.AF.PI;
using OSIsoft.AF.UI;
using OSIsoft.AF.UI.Properties;

namespace OSIsoft.AF.UI.PropertyPage
{
	public class AFGeneralDatabasePage : AFPropertyPage
	{
		/// <summary>
		/// Disposed in Dispose only when it is not null.
		/// </summary>
		private IContainer components;

		private AFTextBoxCtrl txtDescription;

		private AFTextBoxCtrl txtName;

		private Label labelDescription;

		private Label labelName;

		private Label labelServer;

		private TextBox txtPISystem;

		private Button btnPISystem;

		private Label labelLibrary;

		private AFComboBox comboLibrary;

		private LinkLabel linkExtendedProperties;

		private LinkLabel linkSecurity;

		private AFComboBox comboDefaultDataServer;

		private Label labelDefaultDataServer;

		/// <summary>
		/// The name and description handlers are hooked here, while the default-server combo is
		/// hooked in InitializeComponent. SetUpdateImmediately comes last, after all handlers
		/// exist.
		/// </summary>
		public AFGeneralDatabasePage()
		{
			this.InitializeComponent();
			this.HelpFile = "AF.chm";
			this.HelpTopic = "GUID-83F070B4-B43C-4FC1-8700-48F92E16795D.html";
			this.btnPISystem.ImageList = AFImageList.ImageListSmallButton;
			this.btnPISystem.ImageIndex = (int)AFImageList.SmallButtonIndex.Browse;
			this.txtName.Validating += new CancelEventHandler(this.txtName_Validating);
			this.txtName.Commit += new CommitEventHandler(this.txtName_Commit);
			this.txtName.CancelEdit += new CancelEditEventHandler(this.txtName_CancelEdit);
			this.txtDescription.Validating += new CancelEventHandler(this.txtDescription_Validating);
			this.txtDescription.Commit += new CommitEventHandler(this.txtDescription_Commit);
			this.txtDescription.CancelEdit += new CancelEditEventHandler(this.txtDescription_CancelEdit);
			this.SetUpdateImmediately();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (this.btnPISystem != null)
				{
					this.btnPISystem.ImageList = null;
				}
				if (this.components != null)
				{
					this.components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Makes the text boxes issue a cancel while editing only when the page writes immediately.
		/// </summary>
		protected override void PostUpdateImmediatelyComplete()
		{
			base.PostUpdateImmediatelyComplete();
			this.txtName.IssueCancelIfEditing = this.UpdateImmediately;
			this.txtDescription.IssueCancelIfEditing = this.UpdateImmediately;
		}

		/// <summary>
		/// Restores the box from the stored description. Nothing happens when the database is not
		/// valid.
		/// </summary>
		private void txtDescription_CancelEdit(object sender, EventArgs e)
		{
			if (AFBaseUserControl.AFValid(this.AFDatabase))
			{
				this.txtDescription.Text = this.AFDatabase.Description;
			}
		}

		private void txtName_CancelEdit(object sender, EventArgs e)
		{
			if (AFBaseUserControl.AFValid(this.AFDatabase))
			{
				this.txtName.Text = this.AFDatabase.Name;
			}
		}

		/// <summary>
		/// Ignored unless the box is editing. In deferred mode it marks the page dirty and reports
		/// success, so the edit is accepted and Save writes it later. In immediate mode a failed
		/// write reports failure, which leaves the edit open.
		/// </summary>
		private void txtName_Commit(object sender, CommitEventArgs e)
		{
			if (!this.txtName.Editing)
			{
				return;
			}
			if (!this.UpdateImmediately)
			{
				this.PageDirtyFlag = true;
				e.CommitSuccessful = true;
				return;
			}
			if (!this.UpdateName())
			{
				e.CommitSuccessful = false;
			}
		}

		/// <summary>
		/// Setting Cancel to true on a failed immediate write keeps focus in the name box, so the
		/// user can retry or cancel.
		/// </summary>
		private void txtName_Validating(object sender, CancelEventArgs e)
		{
			if (!this.txtName.Editing)
			{
				return;
			}
			if (!this.UpdateImmediately)
			{
				this.PageDirtyFlag = true;
				e.Cancel = false;
				return;
			}
			if (!this.UpdateName())
			{
				e.Cancel = true;
			}
		}

		private void txtDescription_Commit(object sender, CommitEventArgs e)
		{
			if (!this.txtDescription.Editing)
			{
				return;
			}
			if (!this.UpdateImmediately)
			{
				this.PageDirtyFlag = true;
				e.CommitSuccessful = true;
				return;
			}
			if (!this.UpdateDescription())
			{
				e.CommitSuccessful = false;
			}
		}

		private void txtDescription_Validating(object sender, CancelEventArgs e)
		{
			if (!this.txtDescription.Editing)
			{
				return;
			}
			if (!this.UpdateImmediately)
			{
				this.PageDirtyFlag = true;
				e.Cancel = false;
				return;
			}
			if (!this.UpdateDescription())
			{
				e.Cancel = true;
			}
		}

		/// <summary>
		/// Passes true so a failed write is shown as a retry/cancel dialog instead of being
		/// rethrown.
		/// </summary>
		private void comboDefaultDataServer_Validating(object sender, CancelEventArgs e)
		{
			if (!this.comboDefaultDataServer.Editing)
			{
				return;
			}
			if (!this.UpdateImmediately)
			{
				this.PageDirtyFlag = true;
				e.Cancel = false;
				return;
			}
			if (!this.UpdateDefaultDataServer(true))
			{
				e.Cancel = true;
			}
		}

		private void comboDefaultDataServer_Commit(object sender, CommitEventArgs e)
		{
			if (!this.comboDefaultDataServer.Editing)
			{
				return;
			}
			if (!this.UpdateImmediately)
			{
				this.PageDirtyFlag = true;
				e.CommitSuccessful = true;
				return;
			}
			if (!this.UpdateDefaultDataServer(true))
			{
				e.CommitSuccessful = false;
			}
		}

		/// <summary>
		/// Reselects the combo entry that matches the server name stored on the database.
		/// </summary>
		private void comboDefaultDataServer_CancelEdit(object sender, EventArgs e)
		{
			this.SetDefaultDataServerField();
		}

		/// <summary>
		/// Returns true when there is nothing to change or the rename succeeds. It returns false
		/// only when the write throws, after the retry/cancel dialog has been shown. The box is
		/// compared with the object name captured before the write.
		/// </summary>
		protected bool UpdateName()
		{
			bool success = false;
			string objectName = this.AFObjectName;
			try
			{
				this.Cursor = Cursors.WaitCursor;
				base.SaveInitializingState(true);
				AFDatabase database = this.AFDatabase;
				if (AFBaseUserControl.AFValid(database) && base.Changed(objectName, this.txtName))
				{
					database.Name = this.txtName.Text;
					AFOperations.SetLastOperationToNow();
				}
				success = true;
			}
			catch (Exception exception)
			{
				// The caption uses the name captured before the attempt, because the database name
				// may be in doubt after a failure.
				base.DisplayRetryCancel(this.txtName, base.GetCaption(objectName), exception);
			}
			finally
			{
				base.RestoreInitializingState();
				this.Cursor = Cursors.Default;
			}
			return success;
		}

		/// <summary>
		/// Same pattern as UpdateName, but it compares against the stored description and does not
		/// stamp the last-operation time.
		/// </summary>
		protected bool UpdateDescription()
		{
			bool success = false;
			string objectName = this.AFObjectName;
			try
			{
				this.Cursor = Cursors.WaitCursor;
				base.SaveInitializingState(true);
				AFDatabase database = this.AFDatabase;
				if (AFBaseUserControl.AFValid(database) && base.Changed(database.Description, this.txtDescription))
				{
					database.Description = this.txtDescription.Text;
				}
				success = true;
			}
			catch (Exception exception)
			{
				base.DisplayRetryCancel(this.txtDescription, base.GetCaption(objectName), exception);
			}
			finally
			{
				base.RestoreInitializingState();
				this.Cursor = Cursors.Default;
			}
			return success;
		}

		/// <summary>
		/// A selection that is not a PIServer, such as the inherit entry at index 0, sets
		/// DefaultPIServerName to null. A server is written only when its name differs under a
		/// current-culture, case-insensitive comparison, so "Srv1" against "SRV1" writes nothing.
		/// With displayException false the exception propagates to the caller.
		/// </summary>
		protected bool UpdateDefaultDataServer(bool displayException)
		{
			bool success = false;
			try
			{
				this.Cursor = Cursors.WaitCursor;
				base.SaveInitializingState(true);
				AFDatabase database = this.AFDatabase;
				PIServer item = this.comboDefaultDataServer.AFSelection as PIServer;
				if (item != null)
				{
					if (!string.Equals(database.DefaultPIServerName, item.Name, StringComparison.CurrentCultureIgnoreCase))
					{
						database.DefaultPIServerName = item.Name;
					}
				}
				else
				{
					database.DefaultPIServerName = null;
				}
				success = true;
			}
			catch (Exception exception)
			{
				if (displayException)
				{
					base.DisplayRetryCancel(this.comboDefaultDataServer, base.GetCaption(this.AFObjectName), exception);
				}
				else
				{
					// The rethrow keeps the original stack, and finally still restores the
					// initializing state and the cursor.
					throw;
				}
			}
			finally
			{
				base.RestoreInitializingState();
				this.Cursor = Cursors.Default;
			}
			return success;
		}

		/// <summary>
		/// Places the security link after the extended-properties link, with a gap of twice that
		/// link's right margin. For example, Right 200 and margin 3 give Left 206. This runs only
		/// when AutoLayoutChildren is set.
		/// </summary>
		protected override void DoGeneralWork()
		{
			base.DoGeneralWork();
			if (!base.AutoLayoutChildren)
			{
				return;
			}
			this.linkSecurity.Left = this.linkExtendedProperties.Right + this.linkExtendedProperties.Margin.Right * 2;
		}

		/// <summary>
		/// Writes only when the page is dirty, and it validates first. mSetFocusControl follows the
		/// field currently being written and is cleared after the default server. ResetControlFocus
		/// runs in finally on every exit, including the early return false.
		/// </summary>
		public override bool Save()
		{
			if (base.IsDirty)
			{
				try
				{
					this.Cursor = Cursors.WaitCursor;
					base.SaveInitializingState(true);
					if (!base.Validate(true))
					{
						return false;
					}
					AFDatabase database = this.AFDatabase;
					if (AFBaseUserControl.AFValid(database))
					{
						base.mSetFocusControl = this.txtName;
						if (base.Changed(database.Name, this.txtName))
						{
							database.Name = this.txtName.Text;
							AFOperations.SetLastOperationToNow();
						}
						base.mSetFocusControl = this.txtDescription;
						if (base.Changed(database.Description, this.txtDescription))
						{
							database.Description = this.txtDescription.Text;
						}
						base.mSetFocusControl = this.comboDefaultDataServer;
						// Passing false makes a failed server write throw out of Save instead of
						// showing a dialog.
						this.UpdateDefaultDataServer(false);
						base.mSetFocusControl = null;
						// Imports only when the library combo is shown and an entry past "None"
						// (index 0) is selected. The database must still have no element
						// templates, element categories or attribute categories; this repeats the
						// test made at load time.
						if (this.comboLibrary.Visible && this.comboLibrary.SelectedIndex > 0 && database.ElementTemplates.Count == 0 && database.ElementCategories.Count == 0 && database.AttributeCategories.Count == 0)
						{
							AFLibrary selectedItem = this.comboLibrary.SelectedItem as AFLibrary;
							if (selectedItem != null)
							{
								selectedItem.Import(database);
								// Each collection is sorted after the import only when it is not
								// paged.
								if (!AFHelper.PagedCollection(database.Elements))
								{
									database.Elements.Sort();
								}
								if (!AFHelper.PagedCollection(database.ElementTemplates))
								{
									database.ElementTemplates.Sort();
								}
								if (!AFHelper.PagedCollection(database.ReferenceTypes))
								{
									database.ReferenceTypes.Sort();
								}
							}
						}
					}
				}
				catch (Exception)
				{
					throw;
				}
				finally
				{
					base.ResetControlFocus();
					base.RestoreInitializingState();
					this.Cursor = Cursors.Default;
				}
			}
			// base.Save runs on every call, whether or not this page had anything to write.
			return base.Save();
		}

		[Bindable(false)]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override object AFObject
		{
			get
			{
				return this.AFDatabase;
			}
			// A value that is not an AFDatabase, including null, is ignored and the current
			// database stays.
			set
			{
				AFDatabase database = value as AFDatabase;
				if (database != null)
				{
					this.AFDatabase = database;
				}
			}
		}

		protected override void ClearFields()
		{
			this.txtName.Text = string.Empty;
			this.txtDescription.Text = string.Empty;
			this.txtPISystem.Text = string.Empty;
			// The default-server combo is reset through the base helper instead of being cleared
			// directly.
			base.IntializeComboBox(this.comboDefaultDataServer, true);
		}

		/// <summary>
		/// Always returns true. When the database's PI System has a collective whose primary is
		/// unavailable, it shows an error naming that system. If the sender is a grid, it also
		/// cancels the grid's edit.
		/// </summary>
		protected override bool OverrideCheckOutTheObject(object sender)
		{
			if (this.AFDatabase == null)
			{
				return true;
			}
			AFCollective collective = this.AFDatabase.PISystem.Collective;
			if (collective != null && !AFHelper.IsPrimaryAvailable(collective))
			{
				string str = string.Format(CultureInfo.CurrentCulture, Resources.ERR_PrimaryIsNotAvailable, collective.PISystem.Name);
				this.DisplayErrorMessage(null, str);
				IGridControl gridControl = sender as IGridControl;
				if (gridControl != null)
				{
					gridControl.CancelTheEditing();
				}
			}
			return true;
		}

		/// <summary>
		/// False when no database is set; otherwise the answer comes from AFHelper.
		/// </summary>
		private bool IsConfigurationDatabase
		{
			get
			{
				AFDatabase database = this.AFDatabase;
				if (database == null)
				{
					return false;
				}
				return AFHelper.IsConfigurationDatabase(database);
			}
		}

		/// <summary>
		/// Skipped while already initializing. Exceptions while filling are swallowed. The finally
		/// applies read-only when either ReadOnly or IsSecurityReadOnly is set, so a configuration
		/// database ends up with read-only text boxes.
		/// </summary>
		protected override void FillInFields()
		{
			if (base.Initializing)
			{
				return;
			}
			try
			{
				base.SaveInitializingState(true);
				AFDatabase mAFObject = this.mAFObject as AFDatabase;
				if (mAFObject == null)
				{
					this.ClearFields();
				}
				else
				{
					this.txtName.Text = mAFObject.Name;
					this.txtDescription.Text = mAFObject.Description;
					this.txtPISystem.Text = mAFObject.PISystem.Name;
					// The combo must be filled before SetDefaultDataServerField, because that
					// method searches the combo's items.
					this.FillDefaultDataServerCombo();
					this.SetDefaultDataServerField();
					if (this.IsConfigurationDatabase)
					{
						base.IsSecurityReadOnly = true;
					}
					this.SetExtendedProperties(mAFObject);
				}
			}
			catch (Exception)
			{
			}
			finally
			{
				this.ReadOnlyUpdated(base.ReadOnly || base.IsSecurityReadOnly);
				base.RestoreInitializingState();
			}
		}

		/// <summary>
		/// Index 0 is always the inherit entry, followed by the PI servers in the order PIServers
		/// enumerates them. UpdateDefaultDataServer treats the non-server entry as "no default".
		/// </summary>
		protected void FillDefaultDataServerCombo()
		{
			this.comboDefaultDataServer.Items.Clear();
			this.comboDefaultDataServer.Enabled = true;
			this.comboDefaultDataServer.Items.Add(Resources.LABEL_InheritAFServerEntry);
			foreach (PIServer server in new PIServers())
			{
				this.comboDefaultDataServer.Items.Add(server);
			}
		}

		/// <summary>
		/// Looks up the stored server name by its exact display text. WinForms FindStringExact
		/// ignores case. An empty name or a name not in the list falls back to the inherit entry.
		/// If neither is found, the selection is left as it was. Exceptions, including those from a
		/// missing database, are swallowed.
		/// </summary>
		protected void SetDefaultDataServerField()
		{
			try
			{
				this.Cursor = Cursors.WaitCursor;
				base.SaveInitializingState(true);
				AFDatabase database = this.mAFObject as AFDatabase;
				int index = -1;
				if (!string.IsNullOrEmpty(database.DefaultPIServerName))
				{
					index = this.comboDefaultDataServer.FindStringExact(database.DefaultPIServerName);
				}
				if (index < 0)
				{
					index = this.comboDefaultDataServer.FindStringExact(Resources.LABEL_InheritAFServerEntry);
				}
				if (index >= 0)
				{
					this.comboDefaultDataServer.SelectedIndex = index;
				}
			}
			catch (Exception)
			{
			}
			finally
			{
				base.RestoreInitializingState();
				this.Cursor = Cursors.Default;
			}
		}

		/// <summary>
		/// The link text shows the property count. Setting GeneralWorkRequired lets DoGeneralWork
		/// reposition linkSecurity from this link's right edge, which moves when the text changes.
		/// Exceptions are swallowed, and the link keeps its old text.
		/// </summary>
		private void SetExtendedProperties(AFDatabase afDatabase)
		{
			if (afDatabase == null)
			{
				return;
			}
			try
			{
				this.linkExtendedProperties.Text = string.Format(Resources.LABEL_ExtendedProperties, afDatabase.ExtendedProperties.Count);
				base.GeneralWorkRequired = true;
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Only the name and description boxes are set here; the PI System box is always read-only
		/// from InitializeComponent.
		/// </summary>
		protected override void ReadOnlyUpdated(bool bReadOnly)
		{
			base.ReadOnlyUpdated(bReadOnly);
			this.txtName.ReadOnly = bReadOnly;
			this.txtDescription.ReadOnly = bReadOnly;
		}

		[Bindable(false)]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public AFDatabase AFDatabase
		{
			get
			{
				return this.mAFObject as AFDatabase;
			}
			// Events are removed before the object is swapped, so the old object's events no
			// longer reach the page. IgnoreBaseUpdateLoad is raised while the base stores the
			// object and fields are filled. Events for the new object are added only after the
			// fields are filled.
			set
			{
				this.RemoveAllAFEvents();
				base.IgnoreBaseUpdateLoad = true;
				base.AFObject = value;
				this.FillInFields();
				base.AddObjectEvent(this.mAFObject);
				base.IgnoreBaseUpdateLoad = false;
			}
		}

		/// <summary>
		/// Opens the property view of the database's PI System. Any error is shown as a message
		/// instead of propagating.
		/// </summary>
		private void btnPISystem_Click(object sender, EventArgs e)
		{
			try
			{
				this.Cursor = Cursors.WaitCursor;
				if (this.AFDatabase != null && this.AFDatabase.PISystem != null)
				{
					AFOperations.ShowProperties(this, this.AFDatabase.PISystem, base.AFContext, base.AFPath, base.AFFilter, false, AFIdentity.None);
				}
			}
			catch (Exception exception)
			{
				this.DisplayErrorMessage(null, exception);
			}
			finally
			{
				this.Cursor = Cursors.Default;
			}
		}

		/// <summary>
		/// The library picker appears only for a non-configuration database that has no templates
		/// or categories and whose PI System has at least one library. "None" is added first and
		/// selected, so Save imports nothing unless the user picks a library. Errors leave the
		/// picker hidden.
		/// </summary>
		private void AFGeneralDatabasePage_Load(object sender, EventArgs e)
		{
			try
			{
				if (this.AFDatabase != null && this.AFDatabase.ElementTemplates.Count == 0 && this.AFDatabase.ElementCategories.Count == 0 && this.AFDatabase.AttributeCategories.Count == 0 && this.AFDatabase.PISystem.Libraries.Count > 0 && !AFHelper.IsConfigurationDatabase(this.AFDatabase))
				{
					this.comboLibrary.Items.Add(Resources.LABEL_NoneEntry);
					foreach (AFLibrary library in this.AFDatabase.PISystem.Libraries)
					{
						this.comboLibrary.Items.Add(library);
					}
					this.comboLibrary.SelectedIndex = 0;
					this.labelLibrary.Visible = true;
					this.comboLibrary.Visible = true;
				}
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// controlsLeft is the rightmost label edge plus the name label's right margin. For
		/// example, label rights of 60, 85, 70 and 110 with margin 3 give 113. A visible library
		/// label can push it further. Every control then starts there, and any control running past
		/// comboLibrary's right edge is narrowed, but only when its minimum width still fits.
		/// </summary>
		protected override void AdjustTheControlsForLocalization()
		{
			int controlsLeft = Math.Max(Math.Max(Math.Max(this.labelName.Right, this.labelDescription.Right), this.labelServer.Right), this.labelDefaultDataServer.Right) + this.labelName.Margin.Right;
			if (this.labelLibrary.Visible)
			{
				controlsLeft = Math.Max(controlsLeft, this.labelLibrary.Right + this.labelName.Margin.Right);
			}
			this.txtDescription.Left = controlsLeft;
			this.txtName.Left = controlsLeft;
			this.txtPISystem.Left = controlsLeft;
			this.comboDefaultDataServer.Left = controlsLeft;
			this.comboLibrary.Left = controlsLeft;
			// Makes the button a square of the text box's height while keeping its right edge
			// fixed. For example, width 30 and height 20 move Left by 10.
			this.btnPISystem.Left = this.btnPISystem.Left + (this.btnPISystem.Width - this.txtPISystem.Height);
			this.btnPISystem.Width = this.txtPISystem.Height;
			this.btnPISystem.Height = this.txtPISystem.Height;
			this.linkExtendedProperties.Left = controlsLeft;
			this.linkSecurity.Top = this.linkExtendedProperties.Top;
			this.linkSecurity.Left = this.linkExtendedProperties.Right + this.linkExtendedProperties.Margin.Right + this.linkSecurity.Margin.Left;
			// comboLibrary is trimmed to the page width first, because the other controls are
			// measured against its right edge.
			if (this.comboLibrary.Right > base.Width)
			{
				int width = this.comboLibrary.Right - base.Width;
				if (this.comboLibrary.Width - width >= this.comboLibrary.MinimumSize.Width)
				{
					this.comboLibrary.Width -= width;
				}
			}
			if (this.txtName.Right > this.comboLibrary.Right)
			{
				int overrun = this.txtName.Right - this.comboLibrary.Right;
				if (this.txtName.Width - overrun >= this.txtName.MinimumSize.Width)
				{
					this.txtName.Width -= overrun;
				}
			}
			if (this.txtDescription.Right > this.comboLibrary.Right)
			{
				int overrun = this.txtDescription.Right - this.comboLibrary.Right;
				if (this.txtDescription.Width - overrun >= this.txtDescription.MinimumSize.Width)
				{
					this.txtDescription.Width -= overrun;
				}
			}
			// The button is moved, not resized, so it stays square.
			if (this.btnPISystem.Right > this.comboLibrary.Right)
			{
				int right = this.btnPISystem.Right - this.comboLibrary.Right;
				this.btnPISystem.Left -= right;
			}
			// The PI System box is shortened so it ends before the button, leaving the button's
			// left padding as a gap.
			if (this.txtPISystem.Right > this.btnPISystem.Left)
			{
				int padding = this.txtPISystem.Right - this.btnPISystem.Left + this.btnPISystem.Padding.Left;
				if (this.txtPISystem.Width - padding >= this.txtPISystem.MinimumSize.Width)
				{
					this.txtPISystem.Width -= padding;
				}
			}
			if (this.comboDefaultDataServer.Right > this.comboLibrary.Right)
			{
				int overrun = this.comboDefaultDataServer.Right - this.comboLibrary.Right;
				if (this.comboDefaultDataServer.Width - overrun >= this.comboDefaultDataServer.MinimumSize.Width)
				{
					this.comboDefaultDataServer.Width -= overrun;
				}
			}
			DrawingHelper.AlignLabelToControl(this.labelName, this.txtName);
			DrawingHelper.AlignLabelToControl(this.labelDescription, this.txtDescription);
			DrawingHelper.AlignLabelToControl(this.labelServer, this.txtPISystem);
			DrawingHelper.AlignLabelToControl(this.labelDefaultDataServer, this.comboDefaultDataServer);
			DrawingHelper.AlignLabelToControl(this.labelLibrary, this.comboLibrary);
		}

		/// <summary>
		/// Read-only normally follows the page's ReadOnlyState. For a configuration database on a
		/// writable page with a valid object, it depends instead on whether the user has write
		/// permission on the database.
		/// </summary>
		private void linkExtendedProperties_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			AFDatabase database = this.AFDatabase;
			if (!AFBaseUserControl.AFValid(database))
			{
				return;
			}
			bool readOnlyState = base.ReadOnlyState;
			if (this.IsConfigurationDatabase && !base.ReadOnly && base.IsValidAFObject)
			{
				readOnlyState = !AFHelper.HasWritePermission(database);
			}
			AFOperations.EditExtendedProperties(this, this.AFDatabase, readOnlyState);
		}

		private void linkSecurity_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			// Security is always edited with the page's read-only state, with no
			// configuration-database exception.
			AFOperations.EditSecurity(this, this.AFObject, base.ReadOnlyState);
		}

		/// <summary>
		/// Loads the layout and text from the form's resources. It wires the button, the links, the
		/// default-server combo handlers and the Load handler. The PI System box is made read-only
		/// here.
		/// </summary>
		private void InitializeComponent()
		{
			ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(AFGeneralDatabasePage));
			this.txtDescription = new AFTextBoxCtrl();
			this.txtName = new AFTextBoxCtrl();
			this.labelDescription = new Label();
			this.labelName = new Label();
			this.labelServer = new Label();
			this.txtPISystem = new TextBox();
			this.btnPISystem = new Button();
			this.labelLibrary = new Label();
			this.comboLibrary = new AFComboBox();
			this.linkExtendedProperties = new LinkLabel();
			this.linkSecurity = new LinkLabel();
			this.comboDefaultDataServer = new AFComboBox();
			this.labelDefaultDataServer = new Label();
			base.SuspendLayout();
			componentResourceManager.ApplyResources(this.txtDescription, "txtDescription");
			this.txtDescription.Name = "txtDescription";
			componentResourceManager.ApplyResources(this.txtName, "txtName");
			this.txtName.Name = "txtName";
			componentResourceManager.ApplyResources(this.labelDescription, "labelDescription");
			this.labelDescription.Name = "labelDescription";
			componentResourceManager.ApplyResources(this.labelName, "labelName");
			this.labelName.Name = "labelName";
			componentResourceManager.ApplyResources(this.labelServer, "labelServer");
			this.labelServer.Name = "labelServer";
			componentResourceManager.ApplyResources(this.txtPISystem, "txtPISystem");
			this.txtPISystem.Name = "txtPISystem";
			this.txtPISystem.ReadOnly = true;
			componentResourceManager.ApplyResources(this.btnPISystem, "btnPISystem");
			this.btnPISystem.Name = "btnPISystem";
			this.btnPISystem.Click += new EventHandler(this.btnPISystem_Click);
			componentResourceManager.ApplyResources(this.labelLibrary, "labelLibrary");
			this.labelLibrary.Name = "labelLibrary";
			componentResourceManager.ApplyResources(this.comboLibrary, "comboLibrary");
			this.comboLibrary.FormattingEnabled = true;
			this.comboLibrary.Name = "comboLibrary";
			componentResourceManager.ApplyResources(this.linkExtendedProperties, "linkExtendedProperties");
			this.linkExtendedProperties.Name = "linkExtendedProperties";
			this.linkExtendedProperties.TabStop = true;
			this.linkExtendedProperties.LinkClicked += new LinkLabelLinkClickedEventHandler(this.linkExtendedProperties_LinkClicked);
			componentResourceManager.ApplyResources(this.linkSecurity, "linkSecurity");
			this.linkSecurity.Name = "linkSecurity";
			this.linkSecurity.TabStop = true;
			this.linkSecurity.LinkClicked += new LinkLabelLinkClickedEventHandler(this.linkSecurity_LinkClicked);
			componentResourceManager.ApplyResources(this.comboDefaultDataServer, "comboDefaultDataServer");
			this.comboDefaultDataServer.FormattingEnabled = true;
			this.comboDefaultDataServer.Name = "comboDefaultDataServer";
			this.comboDefaultDataServer.Commit += new CommitEventHandler(this.comboDefaultDataServer_Commit);
			this.comboDefaultDataServer.CancelEdit += new CancelEditEventHandler(this.comboDefaultDataServer_CancelEdit);
			this.comboDefaultDataServer.Validating += new CancelEventHandler(this.comboDefaultDataServer_Validating);
			componentResourceManager.ApplyResources(this.labelDefaultDataServer, "labelDefaultDataServer");
			this.labelDefaultDataServer.Name = "labelDefaultDataServer";
			componentResourceManager.ApplyResources(this, "$this");
			this.AutoScaleMode = AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.Transparent;
			base.Controls.Add(this.labelDefaultDataServer);
			base.Controls.Add(this.comboDefaultDataServer);
			base.Controls.Add(this.linkSecurity);
			base.Controls.Add(this.btnPISystem);
			base.Controls.Add(this.comboLibrary);
			base.Controls.Add(this.txtPISystem);
			base.Controls.Add(this.labelServer);
			base.Controls.Add(this.txtName);
			base.Controls.Add(this.linkExtendedProperties);
			base.Controls.Add(this.labelLibrary);
			base.Controls.Add(this.labelDescription);
			base.Controls.Add(this.txtDescription);
			base.Controls.Add(this.labelName);
			this.Name = "AFGeneralDatabasePage";
			base.Load += new EventHandler(this.AFGeneralDatabasePage_Load);
			base.ResumeLayout(false);
			base.PerformLayout();
		}
	}
}
