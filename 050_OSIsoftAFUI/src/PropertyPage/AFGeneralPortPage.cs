/*
 * Shows a port's name, description, type, maximum connections, allowed element categories, element
 * types, element template and default-port flag, and writes edits back to the port. Assigning
 * AFPort (or AFObject) stores the port, drops old change subscriptions, refills the controls
 * through FillInFields and subscribes to the port's owning element or element template. Each edit
 * control has Validating, Commit and CancelEdit handlers. In immediate mode the first two call an
 * Update method that writes to the port and shows a retry/cancel message on failure; otherwise
 * they only mark the page dirty, and Save writes every field in one pass. CancelEdit reloads the
 * control from the port.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Modeling;
using OSIsoft.AF.Notification;
using OSIsoft.AF.PI;
using OSIsoft.AF.UI;
using OSIsoft.AF.Time;

namespace OSIsoft.AF.UI.PropertyPage
{
	/// <summary>
	/// This UserControl is for displaying the general data of a port.
	/// </summary>
	public class AFGeneralPortPage : AFPropertyPage
	{
		/// <summary>
		/// Set true when the element-type control changes while updates are deferred; cleared each
		/// time a new port is assigned through AFPort.
		/// </summary>
		bool mElementTypeUpdated;
		
		/// <summary>
		/// Container released in Dispose when it is not null.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private AFTextBoxCtrl txtDescription;
		private AFTextBoxCtrl txtName;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label3;
		private AFComboBox cmbPortType;
		private System.Windows.Forms.Label label4;
		private AFCategoriesCtrl afCategories;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.CheckBox chkDefaultPort;
		private AFComboBox cmbAllowedTemplate;
		private System.Windows.Forms.Label label5;
		private AFNumericUpDown numMaxConnections;
		private AFElementTypeCtrl afElementTypeCtrl;
		private Label label6;

		/// <summary>
		/// Constructor.
		/// </summary>
		public AFGeneralPortPage()
		{
			// Must run first: every handler attached below hooks a control that
			// InitializeComponent creates.
			InitializeComponent();

			HelpFile = "AF.chm";	//Default Help File to open
			HelpTopic = "GUID-80E3D91F-C030-43C6-B07C-D04FB31A298C.html";	//Default Help Topic to open

			msTitle = OSIsoft.AF.UI.Properties.Resources.TITLE_General;

			//Add handlers for AFCategories events
			afCategories.Commit += new CommitEventHandler(afCategories_Commit);
			// The categories control has no CancelEdit hook; its dialog button events bracket the
			// dialog with the initializing state instead.
			afCategories.Validating += new CancelEventHandler(afCategories_Validating);
			afCategories.DialogButtonPressed += new DialogButtonPressedEventHandler(afCategories_DialogButtonPressed);
			afCategories.DialogButtonPressing += new DialogButtonPressingEventHandler(afCategories_DialogButtonPressing);
			afCategories.CategoryIdentity = AFIdentity.Port; 
			afCategories.IssueCancelIfEditing = true;

			//Name
			txtName.Validating += new CancelEventHandler(txtName_Validating);
			txtName.Commit += new CommitEventHandler(txtName_Commit);
			txtName.CancelEdit += new CancelEditEventHandler(txtName_CancelEdit);
			//Description
			txtDescription.Validating += new CancelEventHandler(txtDescription_Validating);
			txtDescription.Commit += new CommitEventHandler(txtDescription_Commit);
			txtDescription.CancelEdit += new CancelEditEventHandler(txtDescription_CancelEdit);
			//PortType
			cmbPortType.Validating += new CancelEventHandler(cmbPortType_Validating);
			cmbPortType.Commit += new CommitEventHandler(cmbPortType_Commit);
			cmbPortType.CancelEdit += new CancelEditEventHandler(cmbPortType_CancelEdit);

			//AllowedTemplate
			cmbAllowedTemplate.Validating += new CancelEventHandler(cmbAllowedTemplate_Validating);
			cmbAllowedTemplate.Commit += new CommitEventHandler(cmbAllowedTemplate_Commit);
			cmbAllowedTemplate.CancelEdit += new CancelEditEventHandler(cmbAllowedTemplate_CancelEdit);

			//MaxConnections
			numMaxConnections.Validating += new CancelEventHandler(numMaxConnections_Validating);
			numMaxConnections.Commit += new CommitEventHandler(numMaxConnections_Commit);
			numMaxConnections.CancelEdit += new CancelEditEventHandler(numMaxConnections_CancelEdit);

			//AllowedElementTypes
			afElementTypeCtrl.AFElementTypeUpdated += new AFElementTypeCtrl.AFElementTypeUpdatedEventHandler(afElementTypeCtrl_AFElementTypeUpdated);
			afElementTypeCtrl.TextReadOnly = true;

			SetUpdateImmediately();


		}

		/// <summary>
		/// Update treatment for elementType
		/// </summary>
		/// <param name="port">port for which to update.</param>
		/// <param name="type">type of change.</param>
		/// <param name="bDisplayException">display exception message</param>
		/// <returns>true if successful</returns>
		protected bool UpdateAllowedElementTypes(AFPort port, AFElementType type, bool bDisplayException)
		{
			// Starts true, unlike the other Update methods, so a null port counts as success; only
			// a thrown exception turns it false.
			bool bRet = true;
			try
			{
				this.Cursor = Cursors.WaitCursor;
				if (port != null)
				{
					port.AllowedElementTypes = type;
				}
			}
			catch (Exception ex)
			{
				bRet = false;
				if (bDisplayException)
				{
					DisplayRetryCancel(cmbPortType, GetCaption(AFObjectName), ex);
				}
				else
				{
					// With display off, as in Save, the exception goes to the caller instead of a
					// message box.
					throw;
				}
			}
			finally
			{
				this.Cursor = Cursors.Default;
			}
			return bRet;
		}



		/// <summary>
		/// Returns if the element type is updated. Used to update item if UpdateUmmediately is false.
		/// </summary>
		private bool ElementTypeUpdated
		{
			get
			{
				return mElementTypeUpdated;
			}
			set
			{
				mElementTypeUpdated = value;
			}
		}

		/// <summary>
		/// Ignored when no port is shown. Deferred mode only marks the page dirty and remembers the
		/// change; immediate mode writes the control's element type to the port at once, showing
		/// any error.
		/// </summary>
		private void afElementTypeCtrl_AFElementTypeUpdated(object sender, EventArgs e)
		{
			if (AFPort == null)
			{
				return;
			}
			if (UpdateImmediately == false)
			{
				PageDirtyFlag = true;
				ElementTypeUpdated = true;
			}
			else if (sender is AFElementTypeCtrl)
			{
				UpdateAllowedElementTypes(AFPort, afElementTypeCtrl.AFElementType, true);
			}
		}

		/// <summary>
		/// After the base work, makes five edit controls follow UpdateImmediately for
		/// IssueCancelIfEditing; afCategories is fixed to true in the constructor, and the
		/// element-type control is not set here.
		/// </summary>
		protected override void PostUpdateImmediatelyComplete()
		{
			base.PostUpdateImmediatelyComplete();
			txtName.IssueCancelIfEditing = UpdateImmediately;
			txtDescription.IssueCancelIfEditing = UpdateImmediately;
			cmbAllowedTemplate.IssueCancelIfEditing = UpdateImmediately;
			cmbPortType.IssueCancelIfEditing = UpdateImmediately;
			numMaxConnections.IssueCancelIfEditing = UpdateImmediately;
		}
		
		/// <summary>
		/// Index 0, 1 and 2 must match the order FillInFields adds Remote, RPC and Local, and the
		/// switch in UpdatePortType. Any other type leaves the selection as it is.
		/// </summary>
		protected void SetPortTypeField()
		{
			if (AFBaseUserControl.AFValid(AFPort))
			{
				switch (AFPort.Type)
				{
					case AFPortType.Remote:
						cmbPortType.SelectedIndex = 0;
						break;
					case AFPortType.RPC:
						cmbPortType.SelectedIndex = 1;
						break;
					case AFPortType.Local:
						cmbPortType.SelectedIndex = 2;
						break;
					default:
						break;
				}
			}
		}
	

		/// <summary>
		/// Reverts the combo to the port's stored type.
		/// </summary>
		private void cmbPortType_CancelEdit(object sender, EventArgs e)
		{
			SetPortTypeField();
		}

		/// <summary>
		/// Does nothing unless the combo is being edited. Deferred mode marks the page dirty and
		/// reports success without touching the port; immediate mode writes through UpdatePortType,
		/// and a failure reports the commit as unsuccessful.
		/// </summary>
		private void cmbPortType_Commit(object sender, OSIsoft.AF.UI.CommitEventArgs e)
		{
			if (cmbPortType.Editing == false)
			{
				return;
			}
			if (UpdateImmediately == false)
			{
				PageDirtyFlag = true;
				e.CommitSuccessful = true;
				return;
			}
			if (UpdatePortType(true) == false)
			{
				e.CommitSuccessful = false;
			}
		}


		/// <summary>
		/// Same flow as the commit handler, but a failed write sets e.Cancel, which in WinForms
		/// keeps focus in the combo until the value is fixed or the edit is cancelled.
		/// </summary>
		private void cmbPortType_Validating(object sender, CancelEventArgs e)
		{
			if (cmbPortType.Editing == false)
			{
				return;
			}
			if (UpdateImmediately == false)
			{
				PageDirtyFlag = true;
				e.Cancel = false;
				return;
			}
			if (UpdatePortType(true) == false)
			{
				e.Cancel = true;
			}
		}

		/// <summary>
		/// Zero in the box stands for an unlimited count. A stored 0 or any value at or above the
		/// box Maximum (2147483647 in the designer) shows as 0; for example Int32.MaxValue shows 0
		/// and 5 shows 5.
		/// </summary>
		private void numMaxConnections_CancelEdit(object sender, EventArgs e)
		{
			if (AFBaseUserControl.AFValid(AFPort))
			{
				if (AFPort.MaxConnections == 0 || AFPort.MaxConnections >= numMaxConnections.Maximum)
				{
					numMaxConnections.Value = 0;
				}
				else
				{
					numMaxConnections.Value = AFPort.MaxConnections;
				}
			}
		}

		/// <summary>
		/// Selects the entry matching the allowed template's name. When there is no template or no
		/// match, it falls back to the "all" entry. If neither is found, the selection is left
		/// unchanged.
		/// </summary>
		private void cmbAllowedTemplate_CancelEdit(object sender, EventArgs e)
		{
			if (AFBaseUserControl.AFValid(AFPort))
			{
				int index = -1;
				if (AFPort.AllowedElementTemplate != null)
				{
					index = cmbAllowedTemplate.FindStringExact(AFPort.AllowedElementTemplate.Name);
				}
				if (index < 0)
				{
					index = cmbAllowedTemplate.FindStringExact(OSIsoft.AF.UI.Properties.Resources.LABEL_AllEntry);
				}
				if (index >= 0)
				{
					cmbAllowedTemplate.SelectedIndex = index;
				}
			}
		}

		private void txtDescription_CancelEdit(object sender, EventArgs e)
		{
			if (AFBaseUserControl.AFValid(AFPort))
			{
				txtDescription.Text = AFPort.Description;
			}
		}

		private void txtName_CancelEdit(object sender, EventArgs e)
		{
			if (AFBaseUserControl.AFValid(AFPort))
			{
				txtName.Text = AFPort.Name;
			}
		}

		/// <summary>
		/// Same commit flow as cmbPortType_Commit, writing through UpdateMaxConnections.
		/// </summary>
		private void numMaxConnections_Commit(object sender, OSIsoft.AF.UI.CommitEventArgs e)
		{
			if (numMaxConnections.Editing == false)
			{
				return;
			}
			if (UpdateImmediately == false)
			{
				PageDirtyFlag = true;
				e.CommitSuccessful = true;
				return;
			}
			if (UpdateMaxConnections(true) == false)
			{
				e.CommitSuccessful = false;
			}
		}

		private void numMaxConnections_Validating(object sender, CancelEventArgs e)
		{
			if (numMaxConnections.Editing == false)
			{
				return;
			}
			if (UpdateImmediately == false)
			{
				PageDirtyFlag = true;
				e.Cancel = false;
				return;
			}
			if (UpdateMaxConnections(true) == false)
			{
				e.Cancel = true;
			}
		}

		/// <summary>
		/// Same commit flow, writing through UpdateAllowedTemplate.
		/// </summary>
		private void cmbAllowedTemplate_Commit(object sender, OSIsoft.AF.UI.CommitEventArgs e)
		{
			if (cmbAllowedTemplate.Editing == false)
			{
				return;
			}
			if (UpdateImmediately == false)
			{
				PageDirtyFlag = true;
				e.CommitSuccessful = true;
				return;
			}
			if (UpdateAllowedTemplate(true) == false)
			{
				e.CommitSuccessful = false;
			}
		}

		private void cmbAllowedTemplate_Validating(object sender, CancelEventArgs e)
		{
			if (cmbAllowedTemplate.Editing == false)
			{
				return;
			}
			if (UpdateImmediately == false)
			{
				PageDirtyFlag = true;
				e.Cancel = false;
				return;
			}
			if (UpdateAllowedTemplate(true) == false)
			{
				e.Cancel = true;
			}
		}

		/// <summary>
		/// Same commit flow; UpdateName takes no display flag and always shows its own error.
		/// </summary>
		private void txtName_Commit(object sender, OSIsoft.AF.UI.CommitEventArgs e)
		{
			if (txtName.Editing == false)
			{
				return;
			}
			if (UpdateImmediately == false)
			{
				PageDirtyFlag = true;
				e.CommitSuccessful = true;
				return;
			}
			if (UpdateName() == false)
			{
				e.CommitSuccessful = false;
			}
		}

		private void txtName_Validating(object sender, CancelEventArgs e)
		{
			if (txtName.Editing == false)
			{
				return;
			}
			if (UpdateImmediately == false)
			{
				PageDirtyFlag = true;
				e.Cancel = false;
				return;
			}
			if (UpdateName() == false)
			{
				e.Cancel = true;
			}
		}

		/// <summary>
		/// Same commit flow, writing through UpdateDescription.
		/// </summary>
		private void txtDescription_Commit(object sender, OSIsoft.AF.UI.CommitEventArgs e)
		{
			if (txtDescription.Editing == false)
			{
				return;
			}
			if (UpdateImmediately == false)
			{
				PageDirtyFlag = true;
				e.CommitSuccessful = true;
				return;
			}
			if (UpdateDescription() == false)
			{
				e.CommitSuccessful = false;
			}
		}


		private void txtDescription_Validating(object sender, CancelEventArgs e)
		{
			if (txtDescription.Editing == false)
			{
				return;
			}
			if (UpdateImmediately == false)
			{
				PageDirtyFlag = true;
				e.Cancel = false;
				return;
			}
			if (UpdateDescription() == false)
			{
				e.Cancel = true;
			}
		}

		/// <summary>
		/// Update treatment for Name
		/// </summary>
		/// <returns>true if successful</returns>
		protected bool UpdateName()
		{
			// Stays false until the whole try body completes, so an exception shown by
			// DisplayRetryCancel returns false and the caller cancels or fails the commit.
			bool bRet = false;
			// Captured before any write, so an error caption names the port as it was before the
			// rename.
			string sOriginalName = AFObjectName;
			try
			{
				this.Cursor = Cursors.WaitCursor;
				SaveInitializingState(true);
				AFPort port = AFPort;
				if (AFBaseUserControl.AFValid(port))
				{
					// Writes only when the text differs from the name captured above. A rename
					// also records the operation time.
					if (Changed(sOriginalName, txtName))
					{
						port.Name = txtName.Text;
					   	AFOperations.SetLastOperationToNow();
					}
				}
				bRet = true;
			}
			catch (Exception ex)
			{
				DisplayRetryCancel(txtName, GetCaption(sOriginalName), ex);
			}
			finally
			{
				RestoreInitializingState();
				this.Cursor = Cursors.Default;
			}
			return bRet;
		}

		/// <summary>
		/// Update treatment for Description
		/// </summary>
		/// <returns>true if successful</returns>
		protected bool UpdateDescription()
		{
			// Same shape as UpdateName, but it compares against the port's current description and
			// records no operation time.
			bool bRet = false;
			string sOriginalName = AFObjectName;
			try
			{
				this.Cursor = Cursors.WaitCursor;
				SaveInitializingState(true);
				AFPort port = AFPort;
				if (AFBaseUserControl.AFValid(port))
				{
					if (Changed(port.Description, txtDescription))
					{
						port.Description = txtDescription.Text;
					}
				}
				bRet = true;
			}
			catch (Exception ex)
			{
				DisplayRetryCancel(txtDescription, GetCaption(sOriginalName), ex);
			}
			finally
			{
				RestoreInitializingState();
				this.Cursor = Cursors.Default;
			}
			return bRet;
		}

		/// <summary>
		/// Enters the initializing state while the categories dialog is open; the restore in
		/// afCategories_DialogButtonPressed is the matching half.
		/// </summary>
		private void afCategories_DialogButtonPressing(object sender, CancelEventArgs e)
		{
			SaveInitializingState(true);
		}

		private void afCategories_DialogButtonPressed(object sender, EventArgs e)
		{
			// Re-reads the port's allowed categories so the text shows what the dialog left on the
			// port.
			AFCategories cats = AFCategories;

			UpdateCategoriesText(afCategories, cats);

			RestoreInitializingState();
		}

		/// <summary>
		/// Update treatment for PortType
		/// </summary>
		/// <param name="bDisplayException">display exception message</param>
		/// <returns>true if successful</returns>
		protected bool UpdatePortType(bool bDisplayException)
		{
			// sType starts as the current type, so an index outside 0 to 2 (such as -1 with
			// nothing selected) leaves the port unchanged. Index 1, for example, maps to RPC. The
			// port is written only when the type actually differs.
			bool bRet = false;
			try
			{
				this.Cursor = Cursors.WaitCursor;
				SaveInitializingState(true);
				AFPort port = AFPort;
				if (AFBaseUserControl.AFValid(port))
				{
					AFPortType sType = port.Type;
					switch (cmbPortType.SelectedIndex)
					{
						case 0:
							sType = AFPortType.Remote;
							break;
						case 1:
							sType = AFPortType.RPC;
							break;
						case 2:
							sType = AFPortType.Local;
							break;
					}
					if (port.Type != sType)
					{
						port.Type = sType;
					}
				}
				bRet = true;
			}
			catch (Exception ex)
			{
				if (bDisplayException)
				{
					DisplayRetryCancel(cmbPortType, GetCaption(AFObjectName), ex);
				}
				else
				{
					throw;
				}
			}
			finally
			{
				RestoreInitializingState();
				this.Cursor = Cursors.Default;
			}
			return bRet;
		}

		/// <summary>
		/// Update treatment for AllowedTemplate
		/// </summary>
		/// <param name="bDisplayException">display exception message</param>
		/// <returns>true if successful</returns>
		protected bool UpdateAllowedTemplate(bool bDisplayException)
		{
			bool bRet = false;
			try
			{
				this.Cursor = Cursors.WaitCursor;
				SaveInitializingState(true);
				AFPort port = AFPort;
				// Nothing is written while nothing is selected. When AFSelection is not an
				// AFElementTemplate, such as the string entry inserted at index 0 in FillInFields,
				// newTemplate is null and that null is what gets compared and written.
				if (AFBaseUserControl.AFValid(port) && cmbAllowedTemplate.SelectedIndex >= 0)
				{
					AFElementTemplate newTemplate = cmbAllowedTemplate.AFSelection as AFElementTemplate;
					if (port.AllowedElementTemplate != newTemplate)
					{
						port.AllowedElementTemplate = newTemplate;
					}
				}
				bRet = true;
			}
			catch (Exception ex)
			{
				if (bDisplayException)
				{
					DisplayRetryCancel(cmbAllowedTemplate, GetCaption(AFObjectName), ex);
				}
				else
				{
					throw;
				}
			}
			finally
			{
				RestoreInitializingState();
				this.Cursor = Cursors.Default;
			}
			return bRet;
		}

		/// <summary>
		/// Update treatment for MaxConnections
		/// </summary>
		/// <param name="bDisplayException">display exception message</param>
		/// <returns>true if successful</returns>
		protected bool UpdateMaxConnections(bool bDisplayException)
		{
			bool bRet = false;
			try
			{
				this.Cursor = Cursors.WaitCursor;
				SaveInitializingState(true);
				AFPort port = AFPort;
				if (AFBaseUserControl.AFValid(port))
				{
					// Fits in an int because the box Maximum is Int32.MaxValue.
					int iNum = Convert.ToInt32(numMaxConnections.Value);
					int iMax = port.MaxConnections;
					// Box 0 or the Maximum both store Int32.MaxValue. Box 10 stores 10. This is
					// the inverse of the mapping in numMaxConnections_CancelEdit and FillInFields.
					if (iNum == 0 || iNum >= numMaxConnections.Maximum)
					{
						iMax = Int32.MaxValue;
					}
					else
					{
						iMax = iNum;
					}
					if (iMax != port.MaxConnections)
					{
						port.MaxConnections = iMax;
					}
				}
				bRet = true;
			}
			catch (Exception ex)
			{
				if (bDisplayException)
				{
					DisplayRetryCancel(numMaxConnections, GetCaption(AFObjectName), ex);
				}
				else
				{
					throw;
				}
			}
			finally
			{
				RestoreInitializingState();
				this.Cursor = Cursors.Default;
			}
			return bRet;
		}

		/// <summary>
		/// Save the field.
		/// </summary>
		public override bool Save()
		{
			// Runs only when the page is dirty. A failed Validate returns false, but the finally
			// block still resets focus and restores the initializing state.
			if (IsDirty)
			{
				try
				{
					SaveInitializingState(true);

					if (this.Validate(true) == false)
					{
						return false;
					}
					AFPort port = AFPort;
					if (AFBaseUserControl.AFValid(port))
					{
						// mSetFocusControl is moved to each field before it is written, so when a
						// step throws, ResetControlFocus in the finally block has the control that
						// failed. The Update calls pass false so errors propagate instead of
						// showing a dialog.
						mSetFocusControl = txtName;
						if (Changed(port.Name, txtName))
						{
							port.Name = txtName.Text;
							AFOperations.SetLastOperationToNow();
						}
						mSetFocusControl = txtDescription;
						if (Changed(port.Description, txtDescription))
						{
							port.Description = txtDescription.Text;
						}
						mSetFocusControl = cmbPortType;
						UpdatePortType(false);
						mSetFocusControl = numMaxConnections;
						UpdateMaxConnections(false);
						mSetFocusControl = afCategories;
						// Categories are written only while that control is editing, and their
						// text is refreshed only after a successful update.
						if (afCategories.Editing == true && UpdateCategories(afCategories, AFCategories, true) == true)
						{
							UpdateCategoriesText(afCategories, AFCategories);
						}
						mSetFocusControl = afElementTypeCtrl;
						UpdateAllowedElementTypes(port, afElementTypeCtrl.AFElementType, false);
						mSetFocusControl = cmbAllowedTemplate;
						UpdateAllowedTemplate(false);
						mSetFocusControl = chkDefaultPort;
						AFOperations.ChangeDefaultPort(port, chkDefaultPort.Checked);
						// Cleared once every field has been written, so the focus reset has no
						// target after a full save.
						mSetFocusControl = null;
					}
				}
				catch (Exception)
				{
					throw;
				}
				finally
				{
					ResetControlFocus();
					RestoreInitializingState();
				}
			}
			// Also reached when nothing is dirty. It is skipped when validation fails or a write
			// throws.
			return base.Save();
		}


		/// <summary>
		/// The port's allowed element categories, or null when no port is shown.
		/// </summary>
		protected AFCategories AFCategories
		{
			get
			{
				AFPort port = AFPort;
				if (port != null)
				{
					return port.AllowedElementCategories;
				}
				return null;
			}
		}
		
		private void afCategories_Validating(object sender, CancelEventArgs e)
		{
			if (AFPort == null)
			{
				return;
			}
			// bRet is false unless the update runs and succeeds. The finally block therefore
			// cancels validation after a displayed exception and also when the control is not
			// editing.
			bool bRet = false;
			try
			{
				if (afCategories.Editing == true)
				{
					bRet = this.UpdateCategories(afCategories, AFPort.AllowedElementCategories, true);
				}
			}
			catch (Exception ex)
			{
				DisplayRetryCancel(afCategories, null, ex);
			}
			finally
			{
				e.Cancel = !bRet;
				if (bRet)
				{
					UpdateCategoriesText(afCategories, AFCategories);
				}
			}
		}

		/// <summary>
		/// Like the validating handler, but the missing-port check sits inside the try, so a null
		/// port reports an unsuccessful commit.
		/// </summary>
		private void afCategories_Commit(object sender, CommitEventArgs e)
		{
			bool bRet = false;
			try
			{
				if (afCategories.Editing == true && AFPort != null)
				{
					bRet = this.UpdateCategories(afCategories, AFPort.AllowedElementCategories, true);
				}
			}
			catch (Exception ex)
			{
				DisplayRetryCancel(afCategories, null, ex);
			}
			finally
			{
				e.CommitSuccessful = bRet;
				if (bRet)
				{
					UpdateCategoriesText(afCategories, AFCategories);
				}
			}
		}
		

		/// <summary>
		/// Resets the text fields and reinitializes the template combo. Port type, maximum
		/// connections and the default-port check box keep their values.
		/// </summary>
		protected override void ClearFields()
		{
			txtName.Text = string.Empty;
			txtDescription.Text = string.Empty;
			afCategories.Text = string.Empty;
			IntializeComboBox(cmbAllowedTemplate, true);
		}

		/// <summary>
		/// Gets the categories that exist in the database
		/// </summary>
		protected AFCategories GetDatabaseCategories()
		{
			// The element categories defined in the port's database, or null when the object is
			// not a port.
			AFCategories categories = null;
			AFPort port = mAFObject as AFPort;
			if (port != null)
			{
				categories = port.Database.ElementCategories;
			}
			return categories;
		}

		protected override void FillInFields()
		{
			// Skips refilling while the initializing state is set, as it is during the Update
			// methods and Save.
			if (Initializing)
			{
				return;
			}
			try
			{
				SaveInitializingState(true);
				AFPort port = mAFObject as AFPort;
				if (port == null)
				{
					// The return still runs the finally block, so a missing port also gets its
					// read-only state applied.
					ClearFields();
					return;
				}
        
				//clear to start off fresh.
				cmbPortType.Items.Clear();
				cmbAllowedTemplate.Items.Clear();

				txtName.Text = port.Name;
				txtDescription.Text = port.Description;
				
				cmbPortType.Items.Add(AFHelper.GetPortTypeString(AFPortType.Remote));
				cmbPortType.Items.Add(AFHelper.GetPortTypeString(AFPortType.RPC));
				cmbPortType.Items.Add(AFHelper.GetPortTypeString(AFPortType.Local));
		
				// The control receives the port before its element type value.
				afElementTypeCtrl.AFPort = port;
				afElementTypeCtrl.AFElementType = port.AllowedElementTypes;
			
				SetPortTypeField();
				if (port.MaxConnections == 0 || port.MaxConnections >= numMaxConnections.Maximum)
				{
					numMaxConnections.Value = 0;
				}
				else
				{
					numMaxConnections.Value = port.MaxConnections;
				}
				System.Exception error = null;
				// Any error reported through the ref parameter is not examined.
				afCategories.Text = AFHelper.GetCategories(port.AllowedElementCategories, ref error);
				afCategories.CategoryItemsUnion = afCategories.Text;
				afCategories.AFObject = port;	//set it to get categories not displayed but allowed
				// PrepareSort is given the template collection before the templates are added.
				cmbAllowedTemplate.PrepareSort(port.Database.ElementTemplates);
				foreach (AFElementTemplate destTemplate in port.Database.ElementTemplates)
				{
					cmbAllowedTemplate.Items.Add(destTemplate);
				}
				// Inserted after the templates, so the "all" entry always sits at index 0.
				cmbAllowedTemplate.Items.Insert(0, OSIsoft.AF.UI.Properties.Resources.LABEL_AllEntry);
				int index = -1;
				if (port.AllowedElementTemplate != null)
				{
					index = cmbAllowedTemplate.FindStringExact(port.AllowedElementTemplate.Name);
				}
				if (index < 0)
				{
					index = cmbAllowedTemplate.FindStringExact(OSIsoft.AF.UI.Properties.Resources.LABEL_AllEntry);
				}
				if (index >= 0)
				{
					cmbAllowedTemplate.SelectedIndex = index;
				}
				chkDefaultPort.Checked = AFHelper.IsDefaultPort(port);
			}
			catch (Exception)
			{
				//could be from object being removed.
			}
			finally
			{
				// Always runs, so the controls' read-only state tracks the page, its security
				// state and the port.
				ReadOnlyUpdated(this.ReadOnly || IsSecurityReadOnly);
				RestoreInitializingState();
			}
		}

#region Properties

		/// <summary>
		/// AFObject is the object being displayed in the BasePropertyPage.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Bindable(false)]
		[Browsable(false)]
		public override object AFObject
		{
			get
			{
				return base.AFObject;
			}

			set
			{
				// A value that is not an AFPort becomes null, which clears the page.
				AFPort = value as AFPort;
			}
		}

		/// <summary>
		/// AFObject is the object being displayed in the BasePropertyPage.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Bindable(false)]
		[Browsable(false)]
		public AFPort AFPort
		{
			get
			{
				return mAFObject as AFPort;
			}

			set
			{
				// Held true for the whole assignment and reset at the end.
				IgnoreBaseUpdateLoad = true;
				ElementTypeUpdated = false;
				base.AFObject = value;
				mSetFocusControl = null;
				// Old subscriptions go before the refill, so events from the previous port's owner
				// no longer reach this page.
				RemoveAllAFEvents();
				FillInFields();
				AFPort port = mAFObject as AFPort;
				if (port != null)
				{
					// Listens to the owning element when there is one, and otherwise to the owning
					// element template.
					if (port.Element != null)
					{
						AddObjectEvent(port.Element);
					}
					else if (port.ElementTemplate != null)
					{
						AddObjectEvent(port.ElementTemplate);
					}
				}
				IgnoreBaseUpdateLoad = false;
			}
		}

#endregion

		protected override void object_Changed(object sender, AFChangedEventArgs e)
		{
			try
			{
				// Change notifications can arrive after the page is disposed; they are dropped.
				if (this.IsDisposed)
				{
					return;
				}
				base.object_Changed(sender, e);
				// Renames and added or removed sub-objects trigger a full reinitialization; other
				// actions only get the base handling.
				if (e.Action == AFChangeAction.Renamed || e.Action == AFChangeAction.SubObjectAdd || e.Action == AFChangeAction.SubObjectRemove)
				{
					ReintializeAllInvoke();
				}
			}
			catch(Exception)
			{
				//need to eat the exception because we do not want it thrown when being called by delegate (async call would follow the save)
			}
		}

		/// <summary>
		/// Set the readonly property of all the controls depending on the settings of bReadOnly variable.
		/// </summary>
		protected override void ReadOnlyUpdated(bool bReadOnly)
		{
			// A port also counts as read-only when none is shown, or when it has both an Element
			// and an ElementTemplate; that value is ORed into the caller's flag.
			bool bPortReadOnly = AFPort != null ? (AFPort.Element != null && AFPort.ElementTemplate != null) : true;
			bReadOnly |= bPortReadOnly;
			txtName.ReadOnly = bReadOnly;
			txtDescription.ReadOnly = bReadOnly;
			cmbPortType.ReadOnly = bReadOnly;
			afCategories.ReadOnly = bReadOnly;
			cmbAllowedTemplate.ReadOnly = bReadOnly;
			// CheckBox has no ReadOnly property, so it is disabled instead.
			chkDefaultPort.Enabled = !bReadOnly;
			numMaxConnections.ReadOnly = bReadOnly;
			afElementTypeCtrl.ReadOnly = bReadOnly;

		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Managed components are released only on an explicit dispose, not during
			// finalization.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AFGeneralPortPage));
			this.txtDescription = new OSIsoft.AF.UI.AFTextBoxCtrl();
			this.txtName = new OSIsoft.AF.UI.AFTextBoxCtrl();
			this.label2 = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.cmbPortType = new OSIsoft.AF.UI.AFComboBox();
			this.label4 = new System.Windows.Forms.Label();
			this.label7 = new System.Windows.Forms.Label();
			this.afCategories = new OSIsoft.AF.UI.AFCategoriesCtrl();
			this.chkDefaultPort = new System.Windows.Forms.CheckBox();
			this.cmbAllowedTemplate = new OSIsoft.AF.UI.AFComboBox();
			this.label5 = new System.Windows.Forms.Label();
			this.numMaxConnections = new OSIsoft.AF.UI.AFNumericUpDown();
			this.afElementTypeCtrl = new OSIsoft.AF.UI.AFElementTypeCtrl();
			this.label6 = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.numMaxConnections)).BeginInit();
			this.SuspendLayout();
			// 
			// txtDescription
			// 
			resources.ApplyResources(this.txtDescription, "txtDescription");
			this.txtDescription.Name = "txtDescription";
			// 
			// txtName
			// 
			resources.ApplyResources(this.txtName, "txtName");
			this.txtName.Name = "txtName";
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// label3
			// 
			resources.ApplyResources(this.label3, "label3");
			this.label3.Name = "label3";
			// 
			// cmbPortType
			// 
			resources.ApplyResources(this.cmbPortType, "cmbPortType");
			this.cmbPortType.Name = "cmbPortType";
			// 
			// label4
			// 
			resources.ApplyResources(this.label4, "label4");
			this.label4.Name = "label4";
			// 
			// label7
			// 
			resources.ApplyResources(this.label7, "label7");
			this.label7.Name = "label7";
			// 
			// afCategories
			// 
			resources.ApplyResources(this.afCategories, "afCategories");
			this.afCategories.AutoValidate = System.Windows.Forms.AutoValidate.EnablePreventFocusChange;
			this.afCategories.MinimumSize = new System.Drawing.Size(0, 22);
			this.afCategories.Name = "afCategories";
			// 
			// chkDefaultPort
			// 
			resources.ApplyResources(this.chkDefaultPort, "chkDefaultPort");
			this.chkDefaultPort.Name = "chkDefaultPort";
			this.chkDefaultPort.UseVisualStyleBackColor = true;
			// 
			// cmbAllowedTemplate
			// 
			resources.ApplyResources(this.cmbAllowedTemplate, "cmbAllowedTemplate");
			this.cmbAllowedTemplate.Name = "cmbAllowedTemplate";
			// 
			// label5
			// 
			resources.ApplyResources(this.label5, "label5");
			this.label5.Name = "label5";
			// 
			// numMaxConnections
			// 
			resources.ApplyResources(this.numMaxConnections, "numMaxConnections");
			this.numMaxConnections.AutoValidate = System.Windows.Forms.AutoValidate.EnablePreventFocusChange;
			this.numMaxConnections.Maximum = new decimal(new int[] {
            2147483647,
            0,
            0,
            0});
			this.numMaxConnections.Name = "numMaxConnections";
			this.numMaxConnections.ShowMaximumText = true;
			this.numMaxConnections.ShowMinimumText = true;
			this.numMaxConnections.Value = new decimal(new int[] {
            0,
            0,
            0,
            0});
			// 
			// afElementTypeCtrl
			// 
			resources.ApplyResources(this.afElementTypeCtrl, "afElementTypeCtrl");
			this.afElementTypeCtrl.AutoValidate = System.Windows.Forms.AutoValidate.EnablePreventFocusChange;
			this.afElementTypeCtrl.MinimumSize = new System.Drawing.Size(0, 22);
			this.afElementTypeCtrl.Name = "afElementTypeCtrl";
			// 
			// label6
			// 
			resources.ApplyResources(this.label6, "label6");
			this.label6.Name = "label6";
			// 
			// AFGeneralPortPage
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.Transparent;
			this.Controls.Add(this.label6);
			this.Controls.Add(this.afElementTypeCtrl);
			this.Controls.Add(this.numMaxConnections);
			this.Controls.Add(this.chkDefaultPort);
			this.Controls.Add(this.label7);
			this.Controls.Add(this.label5);
			this.Controls.Add(this.afCategories);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.cmbPortType);
			this.Controls.Add(this.cmbAllowedTemplate);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.txtDescription);
			this.Controls.Add(this.txtName);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.label1);
			this.MinimumSize = new System.Drawing.Size(320, 196);
			this.Name = "AFGeneralPortPage";
			((System.ComponentModel.ISupportInitialize)(this.numMaxConnections)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
		
	}
}
