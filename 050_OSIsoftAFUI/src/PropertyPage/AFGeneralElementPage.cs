using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.ComponentModel;
using System.Windows.Forms;

namespace OSIsoft.AF.UI.PropertyPage
{
	/// <summary>Provides a general properties page for an AF element.</summary>
	/// <remarks>
	/// <para>
	/// This control provides a properties page for an initialized object
	/// from the OSIsoft.AF.Asset.AFBaseElement hierarchy of a PI
	/// Asset Framework (AF) object model. To properly display and update an
	/// AFBaseElement object, you must assign an initialized
	/// OSIsoft.AF.Asset.AFBaseElement object to mAFObject, which
	/// is a hidden control within the AFBaseUserControl class.
	/// </para>
	/// </remarks>
	public class AFGeneralElementPage : AFPropertyPage
	{
		#region Internal control identifiers

		/// <summary>
		/// Character string that identifies the site file section where control information is kept.
		/// </summary>
		/// <remarks><filterpriority>1</filterpriority></remarks>
		internal const string kGeneralElementPageKey = "GeneralElementPage";

		#endregion Internal control identifiers

		#region Private control data

		private int mTxtTypeWidth;

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;
		private AFTextBoxCtrl valueName;
		private AFTextBoxCtrl valueDescription;
		private AFValueCell valueTemplate;
		private AFCategoriesCtrl afCategories;
		private System.Windows.Forms.Button btnTemplate;
		private System.Windows.Forms.Label lblFind;
		private System.Windows.Forms.LinkLabel btnParents;
		private System.Windows.Forms.LinkLabel btnModels;
		private System.Windows.Forms.LinkLabel btnLayers;
		private System.Windows.Forms.LinkLabel btnConnections;
		private System.Windows.Forms.LinkLabel btnChildren;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.TextBox txtType;
		private AFComboBox cmbDefaultAttribute;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.ToolTip toolTip;
		private System.Windows.Forms.LinkLabel linkExtendedProperties;
		private System.Windows.Forms.LinkLabel btnNotifications;
		private System.Windows.Forms.LinkLabel btnEventFrames;
		private System.Windows.Forms.LinkLabel linkSecurity;
		private System.Windows.Forms.LinkLabel linkAnnotations;
		private System.Windows.Forms.LinkLabel linkLocation;
		private System.Windows.Forms.LinkLabel linkHealth;

		private bool mbNamesEditable = true;
		private bool mbDescriptionsEditable = true;
		private bool mbTemplatesEditable = true;

		private List<InstanceAndElementType> mElementTypes = new List<InstanceAndElementType>();

		#endregion Private control data

		#region Working

		/// <summary>
		/// Basic constructor for the control class.
		/// </summary>
		/// <remarks><filterpriority>1</filterpriority></remarks>
		public AFGeneralElementPage()
		{
			InitializeComponent();
			this.HelpFile = "AF.chm";
			this.HelpTopic = "GUID-430ABD41-0DFA-4C4F-806B-770FF7364A5F.html";

			this.btnTemplate.ImageList = AFImageList.ImageListSmallButton;
			this.btnTemplate.ImageIndex = (int)AFImageList.SmallButtonIndex.Browse;

			this.msTitle = Properties.Resources.TITLE_General;

			this.valueName.Commit += new CommitEventHandler(this.valueName_Commit);
			this.valueName.Validating += new System.ComponentModel.CancelEventHandler(this.valueName_Validating);
			this.valueName.CancelEdit += new CancelEditEventHandler(this.valueName_CancelEdit);

			this.valueDescription.Commit += new CommitEventHandler(this.valueDescription_Commit);
			this.valueDescription.Validating += new System.ComponentModel.CancelEventHandler(this.valueDescription_Validating);
			this.valueDescription.CancelEdit += new CancelEditEventHandler(this.valueDescription_CancelEdit);

			this.afCategories.Commit += new CommitEventHandler(this.afCategories_Commit);
			this.afCategories.Validating += new System.ComponentModel.CancelEventHandler(this.afCategories_Validating);
			this.afCategories.CancelEdit += new CancelEditEventHandler(this.afCategories_CancelEdit);
			this.afCategories.DialogButtonPressing += new AFBaseUserControl.DialogButtonPressingEventHandler(this.afCategories_DialogButtonPressing);
			this.afCategories.DialogButtonPressed += new AFBaseUserControl.DialogButtonPressedEventHandler(this.afCategories_DialogButtonPressed);
			this.afCategories.CategoryIdentity = AFIdentity.CategoryElement;
			this.afCategories.IssueCancelIfEditing = true;

			this.cmbDefaultAttribute.Validating += new System.ComponentModel.CancelEventHandler(this.cmbDefaultAttribute_Validating);
			this.cmbDefaultAttribute.Commit += new CommitEventHandler(this.cmbDefaultAttribute_Commit);
			this.cmbDefaultAttribute.CancelEdit += this.cmbDefaultAttribute_CancelEdit;

			this.txtType.SizeChanged += new EventHandler(this.txtType_SizeChanged);

			this.SetUpdateImmediately();
			this.ElementTypes = AFHelper.GetElementTypes();

			this.valueTemplate.ReadOnly = true;	// Must be set read only here, NOT for the whole page but for just the Template text box!

			mTxtTypeWidth = txtType.Width;

			// These controls are positioned by this page's own resize and link placement, so the
			// base localization adjustment must not move them.
			AddExcludedFromLayoutAdjustmentControl(new Control[]{lblFind, btnParents, btnModels, btnLayers, btnConnections, btnChildren, btnNotifications, btnEventFrames, label3, valueTemplate, btnTemplate, label6, txtType, label1, label2});

			// Define a name text box specific to this page.
			this.SetNameTextBox(this.valueName);
		}

		void txtType_SizeChanged(object sender, EventArgs e)
		{
			// The width only ever grows.
			if (txtType.Width > mTxtTypeWidth)
				 mTxtTypeWidth = txtType.Width;
		}
		
		/// <summary>
		/// Sets the default attribute field
		/// </summary>
		protected void SetDefaultAttributeField()
		{
			try
			{
				this.Cursor = Cursors.WaitCursor;
				SaveInitializingState(true);
				OSIsoft.AF.Asset.AFBaseElement element = this.GetElement();
				if (AFValid(element))
				{
					int iIndex = -1;

					// Is there a match with the existing value?
					if (element.DefaultAttribute != null)
						iIndex = cmbDefaultAttribute.FindStringExact(element.DefaultAttribute.Name);

					// If the current default is missing from the list, or there is no default, the
					// fallback is the "none" entry. If neither is found, the selection is left
					// unchanged.
					if (iIndex < 0)
						iIndex = cmbDefaultAttribute.FindStringExact(Properties.Resources.LABEL_NoneEntry);

					if (iIndex >= 0)
						cmbDefaultAttribute.SelectedIndex = iIndex;
				}
			}
			catch
			{}
			finally
			{
				RestoreInitializingState();
				this.Cursor = Cursors.Default;
			}
		}

		void cmbDefaultAttribute_CancelEdit(object sender, EventArgs e)
		{
			this.SetDefaultAttributeField();
		}

		void cmbDefaultAttribute_Commit(object sender, CommitEventArgs e)
		{
			if (!cmbDefaultAttribute.Editing)
				return;

			// In deferred mode the edit is only marked dirty and reported as successful. The
			// element is not written until Save.
			if (!this.UpdateImmediately)
			{
				PageDirtyFlag = true;
				e.CommitSuccessful = true;
				return;
			}

			if (!UpdateDefaultAttribute(true))
				e.CommitSuccessful = false;
		}

		void cmbDefaultAttribute_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if (!cmbDefaultAttribute.Editing)
				return;

			if (!this.UpdateImmediately)
			{
				PageDirtyFlag = true;
				e.Cancel = false;
				return;
			}

			if (!UpdateDefaultAttribute(true))
				e.Cancel = true;
		}

		/// <summary>
		/// Update default attribute
		/// </summary>
		/// <param name="bDisplayException">
		/// bDisplayException is true to display attribute name if an exception
		/// is thrown while updating the label field.
		/// </param>
		/// <returns><c>true</c> if successful; otherwise, <c>false</c></returns>
		protected bool UpdateDefaultAttribute(bool bDisplayException)
		{
			bool bRet = false;
			try
			{
				this.Cursor = Cursors.WaitCursor;
				SaveInitializingState(true);

				OSIsoft.AF.Asset.AFBaseElement element = this.GetElement();
				if (AFValid(element))
				{
					// The "none" entry is a string rather than an AFAttribute, so choosing it
					// yields null and clears the default attribute.
					OSIsoft.AF.Asset.AFAttribute attribute = cmbDefaultAttribute.AFSelection as OSIsoft.AF.Asset.AFAttribute;
					// The element is assigned only on a real change, which avoids a write when the
					// selection already matches.
					if (element.DefaultAttribute != attribute)	// Is this an edit?
						element.DefaultAttribute = attribute;	// Yes, change the default attribute
				}

				bRet = true;
			}
			catch (Exception ex)
			{
				// When false, the exception is rethrown for the caller to handle, and bRet stays
				// false only when the dialog path is taken.
				if (bDisplayException)
					DisplayRetryCancel(this.cmbDefaultAttribute, this.GetCaption(AFObjectName), ex);
				else
					throw;
			}
			finally
			{
				this.Cursor = Cursors.Default;
				RestoreInitializingState();
			}
			return bRet;
		}

		/// <summary>
		/// Enables/disables the Add/Edit/Delete Attribute controls.
		/// </summary>
		protected void UpdateAttributes(OSIsoft.AF.Asset.AFBaseElement element)
		{
			if (element == null)
				return;

			// An element with a template gets a read-only combo box that lists only its current
			// default, or "none". Only untemplated elements list all their attributes.
			this.cmbDefaultAttribute.ReadOnly = element.Template != null;
			this.cmbDefaultAttribute.Items.Clear();
			if (this.cmbDefaultAttribute.ReadOnly)
			{
				if (AFValid(element) && element.DefaultAttribute != null)
					this.cmbDefaultAttribute.Items.Add(element.DefaultAttribute);
				else
					this.cmbDefaultAttribute.Items.Insert(0, Properties.Resources.LABEL_NoneEntry);
			}
			else
			{
				this.cmbDefaultAttribute.PrepareSort(element.Attributes);
				foreach (OSIsoft.AF.Asset.AFAttribute attribute in element.Attributes)
				{
					if (attribute == null)
						continue;

					this.cmbDefaultAttribute.Items.Add(attribute);
				}

				// The "none" entry is inserted at index 0 after the sorted attributes, so it
				// always appears first.
				this.cmbDefaultAttribute.Items.Insert(0,Properties.Resources.LABEL_NoneEntry);
			}
			SetDefaultAttributeField();
		}

		List<InstanceAndElementType> ElementTypes
		{
			get 
			{ 
				return mElementTypes; 
			}

			set 
			{ 
				mElementTypes = value; 
			}
		}

		/// <summary>
		/// Extends the base OnResize method to adjust the positions and to resize the
		/// child controls that need to fit within the dimensions of the control.
		/// </summary>
		/// <param name="e">
		/// An EventArgs that contains event data.
		/// </param>
		/// <remarks><filterpriority>2</filterpriority></remarks>
		protected override void OnResize(EventArgs e)
		{
			base.OnResize (e);
			this.GeneralWorkRequired = true;
		}

		/// <summary>
		/// Layout the controls on the page (when auto layout is enabled for the page).
		/// </summary>
		/// <remarks>
		/// <para>
		/// Layout the controls on the page (when auto layout is enabled for the page).
		/// </para>
		/// <para>Workaround for WorkItem 74163 Layout issues in large fonts.</para>
		/// </remarks>
		private void LayoutTheControls()
		{
			if (!this.AutoLayoutChildren)
				return;

			try
			{
				this.SuspendLayout();

				// The template row is moved just below the description, which can be taller under
				// large fonts.
				valueTemplate.Top = valueDescription.Bottom + valueTemplate.Margin.Top;

				PlaceLinks();
			}
			catch
			{}
			finally
			{
				this.ResumeLayout();
			}
		}

		private void PlaceLinks()
		{
			linkExtendedProperties.Top = afCategories.Bottom + 6;
			linkAnnotations.Top = linkExtendedProperties.Top;
			linkLocation.Top = linkExtendedProperties.Top;
			linkSecurity.Top = linkExtendedProperties.Top;
			linkHealth.Top = linkExtendedProperties.Top;

			linkExtendedProperties.Left = valueName.Left;

			// Each link starts after the previous link's right edge plus twice its right margin.
			// For example, a right edge of 100 with a margin of 3 gives a left of 106.
			int xLeft = linkExtendedProperties.Right + linkExtendedProperties.Margin.Right * 2;

			linkAnnotations.Left = xLeft;

			bool bLocation = true;
			linkLocation.Left = bLocation ? linkAnnotations.Right + linkAnnotations.Margin.Right * 2 : xLeft;
			linkHealth.Left = linkLocation.Right + linkLocation.Margin.Right * 2;
			linkSecurity.Left = linkHealth.Right + linkHealth.Margin.Right * 2;

			btnParents.Top = linkExtendedProperties.Bottom + 12;
			lblFind.Top = btnParents.Top;
			btnChildren.Top = btnParents.Top;
			btnNotifications.Top = btnParents.Top;
			btnEventFrames.Top = btnParents.Top;

			btnModels.Top = btnParents.Bottom + 6;
			btnLayers.Top = btnModels.Top;
			btnConnections.Top = btnLayers.Top;

			btnParents.Left = valueName.Left;
			btnModels.Left = valueName.Left;

			btnModels.Top = btnParents.Bottom + 6;

			// Each column starts after the wider of its two stacked links. For example, rights of
			// 120 and 140 with a margin of 3 put the next column at 146.
			int iMaxRight = new List<int> { btnParents.Right, btnModels.Right }.Max();
			int iLeft = iMaxRight + btnParents.Margin.Right * 2;
			btnChildren.Left = iLeft;
			btnLayers.Left = iLeft;

			int iMaxRight2 = new List<int> { btnChildren.Right, btnLayers.Right }.Max();
			int iLeft2 = iMaxRight2 + btnChildren.Margin.Right * 2;

			btnNotifications.Left = iLeft2;
			btnConnections.Left = iLeft2;

			// When notifications are hidden, event frames take over the notifications column.
			// Otherwise they get a fourth column after it.
			if (!btnNotifications.Visible)
				btnEventFrames.Left = iLeft2;	// Place event frames link here.

			int iMaxRight3 = new List<int> { btnConnections.Right, btnNotifications.Visible ? btnNotifications.Right : btnEventFrames.Right }.Max();
			int iLeft3 = iMaxRight3 + btnNotifications.Margin.Right * 2;
			if (btnNotifications.Visible)
				btnEventFrames.Left = iLeft3;	// Place event frames link here.
		}

		/// <summary>
		/// Perform the general work that was incurred by some action.
		/// </summary>
		/// <remarks>
		/// <para>
		/// Perform the general work that was incurred by some action.
		/// </para>
		/// <para>Workaround for WorkItem 74163 Layout issues in large fonts.</para>
		/// </remarks>
		protected override void DoGeneralWork()
		{
			base.DoGeneralWork();

			if (!this.AutoLayoutChildren)
				return;

			LayoutTheControls();
		}

		#region Subclass overridable methods (internal/protected)

		/// <summary>
		/// Code that is to be executed when the base post-processes the setup of UpdateImmediately.
		/// </summary>
		protected override void PostUpdateImmediatelyComplete()
		{
			base.PostUpdateImmediatelyComplete();

			// Update custom controls
			this.valueName.IssueCancelIfEditing = (this.WriteChangesImmediately || this.UpdateImmediately);
			this.valueDescription.IssueCancelIfEditing = (this.WriteChangesImmediately || this.UpdateImmediately);
			this.cmbDefaultAttribute.IssueCancelIfEditing = (this.WriteChangesImmediately || this.UpdateImmediately);
		}

		/// <summary>
		/// Releases the unmanaged, and optionally managed, resources used by the
		/// Windows Forms control.
		/// </summary>
		/// <param name="disposing">
		/// <c>true</c> to release both managed and unmanaged resources; <c>false</c>
		/// to release only unmanaged resources.
		/// </param>
		/// <remarks>
		/// <para>
		/// <c>Dispose</c> is called by the public <c>Dispose</c> method and the <c>Finalize</c> method.
		/// <c>Dispose</c> invokes the protected <c>Dispose(Boolean)</c> method with the disposing parameter
		/// set to <c>true</c>. <c>Finalize</c> invokes <c>Dispose</c> with disposing set to <c>false</c>.
		/// </para>
		/// <para>
		/// When the disposing parameter is true, this method releases all resources held by any managed objects that
		/// this <c>AFGeneralElementPage</c> references. This method invokes the <c>Dispose</c> method
		/// of each referenced object.
		/// </para>
		/// <para>
		/// When the disposing parameter is false, this method does not reference other objects,
		/// and only unmanaged resources are to be released.
		/// </para>
		/// </remarks>
		/// <filterpriority>2</filterpriority>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// The image list assigned in the constructor is detached from the button before
				// the components are disposed.
				if (btnTemplate != null)
					btnTemplate.ImageList = null;

				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Override this to post-process the execute event.
		/// </summary>
		protected override void ExecutePostProcessEvent()
		{
			base.ExecutePostProcessEvent();
			try
			{
				// The state checks rerun only after a field has been cleared, and then only once
				// per clear because the flag is reset here.
				if (FieldCleared)
				{
					FieldCleared = false;
					CheckNamesState();
					CheckDescriptionsState();
					CheckTemplatesState();
					CheckCategoriesState();
					CheckDefaultAttributeState();
				}
			}
			catch
			{}
		}

		/// <summary>
		/// Determines if the state of the attached child control should be
		/// read only (because the element should not be extendible).
		/// </summary>
		protected bool CategoriesReadOnly
		{
			get 
			{
				OSIsoft.AF.Asset.AFBaseElement element = this.GetElement();
				// Hiearchy categories are supported in version > 2.5.5.x
				if (!element.PISystem.Supports(PISystemFeatures.ElementHierarchyCategories))
					return (this.ReadOnlyState || !AFPropertyPage.TemplateExtensible(element));

				return ReadOnlyState;
			}
		}

		/// <summary>
		/// Checks the current state of the control and determines if it should
		/// either be enabled or disabled for editing.
		/// </summary>
		protected void CheckDefaultAttributeState()
		{
			OSIsoft.AF.Asset.AFBaseElement element = this.GetElement();

			// Read only if template is assigned.
			this.cmbDefaultAttribute.ReadOnly = 
				this.ReadOnlyState || 
				!AFValid(element) ||
				element.Template != null;
		}

		/// <summary>
		/// Checks the current state of the control and determines if it should
		/// either be enabled or disabled for editing.
		/// </summary>
		protected void CheckCategoriesState()
		{
			this.afCategories.ReadOnly = CategoriesReadOnly;
		}

		/// <summary>
		/// Sets the type field with the AFElement type.
		/// </summary>
		protected void SetTypeField()
		{
			try
			{
				this.Cursor = Cursors.WaitCursor;
				SaveInitializingState(true);
				if (AFValid(this.AFBaseElement))
					txtType.Text = AFHelper.GetElementTypeString(this.AFBaseElement.Type);
			}
			catch
			{}
			finally
			{
				RestoreInitializingState();
				this.Cursor = Cursors.Default;
			}
		}

		#endregion Subclass overridable methods (internal/protected)

		#region Private methods
		// Private methods

		private void afCategories_DialogButtonPressed(object sender, EventArgs e)
		{
			if (afCategories.Reinitialize)
				ReinitializeCategories();

			// This pairs with the SaveInitializingState call in afCategories_DialogButtonPressing.
			// The two handlers must stay balanced.
			RestoreInitializingState();
		}

		private void afCategories_DialogButtonPressing(object sender, CancelEventArgs e)
		{
			SaveInitializingState(true);
		}

		private void afCategories_Validating(object sender, CancelEventArgs e)
		{
			bool bRetVal = false;
			try
			{
				// If the categories box is not in editing mode, bRetVal stays false and validation
				// is cancelled.
				if (afCategories.Editing)
				{
					if (AFBaseElement != null)
						bRetVal = UpdateCategories(afCategories, AFBaseElement.Categories, true);
				}
			}
			catch (Exception ex)
			{
				e.Cancel = true;
				DisplayRetryCancel(this.afCategories, null, ex);
			}
			finally
			{
				// This overwrites the Cancel set in the catch block. An exception therefore still
				// cancels, because bRetVal stays false.
				e.Cancel = !bRetVal;
				if (bRetVal)
					UpdateCategoriesText(this.afCategories, this.AFCategories);
			}
		}

		private void afCategories_CancelEdit(object sender, EventArgs e)
		{
			try
			{
				ReinitializeCategories();
			}
			catch { }
		}

		private void afCategories_Commit(object sender, CommitEventArgs e)
		{
			bool bRetVal = false;
			try
			{
				if (afCategories.Editing)
				{
					if (AFBaseElement != null)
						bRetVal = UpdateCategories(afCategories, AFBaseElement.Categories, true);
				}
			}
			catch (Exception ex)
			{
				DisplayRetryCancel(this.afCategories, null, ex);
			}
			finally
			{
				e.CommitSuccessful = bRetVal;
				if (bRetVal)
					UpdateCategoriesText(this.afCategories, this.AFCategories);
			}
		}

		private void valueDescription_CancelEdit(object sender, EventArgs e)
		{
			try
			{
				ReinitializeDescriptions();
			}
			catch { }
		}

		/// <summary>
		/// Update element name.
		/// </summary>
		protected bool UpdateName()
		{
			bool bRet = false;
			string Name = null;
			try
			{
				this.Cursor = Cursors.WaitCursor;
				CommittingChanges = true;
				if (mAFObject != null)
				{
					OSIsoft.AF.Asset.AFBaseElement element = mAFObject as OSIsoft.AF.Asset.AFBaseElement;
					if (element != null)
					{
						Name = element.Name;
						element.Name = valueName.EditedObject as String;
						AFOperations.SetLastOperationToNow();
					}
				}

				bRet = true;
			}
			catch (Exception ex)
			{
				DisplayRetryCancel(this.valueName, GetCaption(Name), ex);
			}
			finally
			{
				this.Cursor = Cursors.Default;
				CommittingChanges = false;
			}

			return bRet;
		}

		/// <summary>
		/// Update element description.
		/// </summary>
		protected bool UpdateDescriptions()
		{
			bool bRet = false;
			string Name = null;
			bool bReinitialize = true;
			try
			{
				this.Cursor = Cursors.WaitCursor;
				CommittingChanges = true;
				if (mAFObject != null)
				{
					OSIsoft.AF.Asset.AFBaseElement element = mAFObject as OSIsoft.AF.Asset.AFBaseElement;
					if (element != null)
					{
						Name = element.Name;
						element.Description = valueDescription.EditedObject as String;
					}
					bRet = true;
				}
				else if (mObjects != null)
				{
					bRet = true;
					bool bContinue = false;

					// Each element is attempted separately, so one failure does not stop the rest.
					// After the user chooses to continue, bContinue suppresses further prompts,
					// and any remaining failures are skipped silently.
					for (int i = 0; i < mObjects.Length; i++)
					{
						try
						{
							OSIsoft.AF.Asset.AFBaseElement element = mObjects[i] as OSIsoft.AF.Asset.AFBaseElement;
							if (element != null)
							{
								Name = element.Name;
								element.Description = valueDescription.EditedObject as String;
							}
						}
						catch (Exception ex)
						{
							if (!bContinue)
							{
								// Declining at the prompt stops the loop, reports failure and
								// skips reinitialization, so the box keeps the user's typed text.
								if (!this.ContinueErrorMessage(Caption, Name, ex, ref bContinue))
								{
									bRet = false;
									bReinitialize = false;
									break;
								}
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				// The outer catch also skips reinitialization, so the edited text stays visible
				// while the retry/cancel message is shown.
				bReinitialize = false;
				DisplayRetryCancel(this.valueDescription, GetCaption(Name), ex);
			}
			finally
			{
				// On success the box is reloaded from the elements, so the shown text reflects
				// what they actually hold rather than what was typed.
				if (bReinitialize)
					ReinitializeDescriptions();

				this.Cursor = Cursors.Default;
				CommittingChanges = false;
			}

			return bRet;
		}

		private void valueDescription_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if (!valueDescription.Editing)
				return;

			// Name and description also write immediately when WriteChangesImmediately is set,
			// whereas the default attribute checks only UpdateImmediately.
			if (!this.WriteChangesImmediately && !UpdateImmediately)
			{
				PageDirtyFlag = true;
				e.Cancel = false;
				return;
			}

			if (!UpdateDescriptions())
				e.Cancel = true;
		}

		private void valueDescription_Commit(object sender, CommitEventArgs e)
		{
			if (!valueDescription.Editing)
				return;

			// Unlike the Validating handler, this leaves CommitSuccessful untouched in deferred
			// mode.
			if (!WriteChangesImmediately && !UpdateImmediately)
			{
				PageDirtyFlag = true;
				return;
			}

			if (!UpdateDescriptions())
				e.CommitSuccessful = false;
		}

		private void valueName_CancelEdit(object sender, EventArgs e)
		{
			try
			{
				ReinitializeNames();
			}
			catch { }
		}

		private void valueName_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if (!valueName.Editing)
				return;

			if (!WriteChangesImmediately && !UpdateImmediately)
			{
				PageDirtyFlag = true;
				e.Cancel = false;
				return;
			}

			if (!UpdateName())
				e.Cancel = true;
		}

		private void valueName_Commit(object sender, CommitEventArgs e)
		{
			if (!valueName.Editing)
				return;

			if (!WriteChangesImmediately && !UpdateImmediately)
			{
				PageDirtyFlag = true;
				return;
			}

			if (!UpdateName())
				e.CommitSuccessful = false;
		}

		/// <summary>
		/// Code that is to be executed when the name text box of the subclass page is to be updated.
		/// (UpdateNameTextBox has been called.)
		/// </summary>
		protected override void UpdateNameTextBox()
		{
			ReinitializeNames();
		}

		/// <summary>
		/// Initializes the name textbox with the current AF object name(s).
		/// </summary>
		/// <remarks>
		/// Renamed from ReinitializeName() because that conflicts with a .NET designer owned method.
		/// </remarks>
		protected void ReinitializeNames()
		{
			try
			{
				this.ResetNameTextBoxEditedFlag();
				SaveInitializingState(true);

				OSIsoft.AF.Asset.AFBaseElement element = mAFObject as OSIsoft.AF.Asset.AFBaseElement;

				ClearNames();

				if (element != null)
					SetNameField(element);
				else if (mObjects != null)
				{
					for (int i = 0; i < mObjects.Length; i++)
					{
						element = mObjects[i] as OSIsoft.AF.Asset.AFBaseElement;
						if (element != null)
							SetNameField(element);
					}
				}
			}
			catch
			{}
			finally
			{
				RestoreInitializingState();
			}
		}

		/// <summary>
		/// Initializes the description textbox with the current AF object description(s).
		/// </summary>
		/// <remarks>
		/// Renamed from ReinitializeDescription() because that conflicts with a .NET designer owned method.
		/// </remarks>
		protected void ReinitializeDescriptions()
		{
			try
			{
				SaveInitializingState(true);

				OSIsoft.AF.Asset.AFBaseElement element = mAFObject as OSIsoft.AF.Asset.AFBaseElement;

				ClearDescriptions();

				if (element != null)
					SetDescriptionField(element);
				else if (mObjects != null)
				{
					for (int i = 0; i < mObjects.Length; i++)
					{
						element = mObjects[i] as OSIsoft.AF.Asset.AFBaseElement;
						if (element != null)
							SetDescriptionField(element);
					}

					if (!mbDescriptionsEditable)
						valueDescription.InitializeObject(String.Empty);
				}
			}
			catch
			{}
			finally
			{
				RestoreInitializingState();
			}
		}

		/// <summary>
		/// Initializes the template text box with the current AF object(s) template.
		/// </summary>
		/// <remarks>
		/// Renamed from ReinitializeTemplate() because that conflicts with a .NET designer owned method.
		/// </remarks>
		protected void ReinitializeTemplates()
		{
			try
			{
				SaveInitializingState(true);

				OSIsoft.AF.Asset.AFBaseElement element = mAFObject as OSIsoft.AF.Asset.AFBaseElement;

				ClearTemplates();

				if (element != null)
					SetTemplateField(element);
				else if (mObjects != null)
				{
					for (int i = 0; i < mObjects.Length; i++)
					{
						element = mObjects[i] as OSIsoft.AF.Asset.AFBaseElement;
						if (element != null)
							SetTemplateField(element);
					}

					if (!mbTemplatesEditable)
						valueTemplate.InitializeObject(String.Empty);
				}
			}
			catch
			{}
			finally
			{
				RestoreInitializingState();
			}
		}

		/// <summary>
		/// Initializes the category text box with the current AF object categories.
		/// </summary>
		/// <remarks>
		/// Renamed from ReinitializeCategories() because that conflicts with a .NET designer owned method.
		/// </remarks>
		protected void ReinitializeCategories()
		{
			try
			{
				SaveInitializingState(true);

				OSIsoft.AF.Asset.AFBaseElement element = mAFObject as OSIsoft.AF.Asset.AFBaseElement;

				ClearCategories(element);

				if (element != null)
					SetCategoryField(element);
				else if (mObjects != null)
				{
					for (int i = 0; i < mObjects.Length; i++)
					{
						element = mObjects[i] as OSIsoft.AF.Asset.AFBaseElement;
						if (element == null)
							continue;

						SetCategoryField(element);
					}
				}
			}
			catch
			{}
			finally
			{
				RestoreInitializingState();
			}
		}

		/// <summary>
		/// Checks the current state of the control and determines if it should
		/// either be enabled or disabled for editing.
		/// </summary>
		protected void CheckNamesState()
		{
			this.valueName.ReadOnly = this.ReadOnlyState || !mbNamesEditable;
		}

		/// <summary>
		/// Clears all of the data in the names textbox control.
		/// </summary>
		protected void ClearNames()
		{
			// The flag is set before the try block so that the state checks rerun even if the
			// clear fails.
			this.FieldCleared = true;
			try
			{
				SaveInitializingState(true);
				mbNamesEditable = true;
				valueName.Uninitialized = true;
				// The name text is blanked directly, whereas descriptions and templates are only
				// marked uninitialized.
				valueName.Text = String.Empty;
			}
			catch
			{}
			finally
			{
				RestoreInitializingState();
			}
		}

		/// <summary>
		/// Checks the current state of the control and determines if it should
		/// either be enabled or disabled for editing.
		/// </summary>
		protected void CheckDescriptionsState()
		{
			// When values differ across the selected elements, the box is blanked rather than
			// showing only the first element's value.
			if (!mbDescriptionsEditable)
				valueDescription.Text = String.Empty;

			this.valueDescription.ReadOnly = this.ReadOnlyState || !mbDescriptionsEditable;
		}

		/// <summary>
		/// Clears all of the data in the descriptions textbox control.
		/// </summary>
		protected void ClearDescriptions()
		{
			this.FieldCleared = true;
			try
			{
				SaveInitializingState(true);
				mbDescriptionsEditable = true;
				valueDescription.Uninitialized = true;
			}
			catch
			{}
			finally
			{
				RestoreInitializingState();
			}
		}

		/// <summary>
		/// Checks the current state of the control and determines if it should
		/// either be enabled or disabled for editing.
		/// </summary>
		protected void CheckTemplatesState()
		{
			if (!mbTemplatesEditable)
				valueTemplate.Text = String.Empty;

			// The template button opens the template's properties, so it is enabled only when a
			// template name is shown and a single consistent template is selected.
			this.btnTemplate.Enabled = !this.ReadOnlyState && mbTemplatesEditable && !String.IsNullOrEmpty(this.valueTemplate.Text);
		}

		/// <summary>
		/// Clears all of the data in the templates textbox control.
		/// </summary>
		protected void ClearTemplates()
		{
			this.FieldCleared = true;
			try
			{
				SaveInitializingState(true);
				mbTemplatesEditable = true;
				valueTemplate.Uninitialized = true;
			}
			catch
			{}
			finally
			{
				RestoreInitializingState();
			}
		}

		/// <summary>
		/// Clears all of the data in the categories textbox control.
		/// </summary>
		/// <param name="element">
		/// The OSIsoft.AF.Asset.AFBaseElement object used to determine the database so
		/// that the correct category items are loaded.
		/// </param>
		protected void ClearCategories(OSIsoft.AF.Asset.AFBaseElement element)
		{
			this.FieldCleared = true;
			try
			{
				SaveInitializingState(true);

				afCategories.Reset();
				afCategories.ReadOnly = CategoriesReadOnly;

				if (element != null)
					afCategories.CategoryItemsIntersection = CategoriesListDlg.GetCategoryItems(element.Database.ElementCategories);
			}
			catch
			{}
			finally
			{
				RestoreInitializingState();
			}
		}

		/// <summary>
		/// Fills in the element name field with the specified element's name.
		/// </summary>
		/// <param name="element">
		/// The OSIsoft.AF.Asset.AFBaseElement object to use to fill in the name fields.
		/// </param>
		protected void SetNameField(OSIsoft.AF.Asset.AFBaseElement element)
		{
			if (element == null)
				return;

			string aname = element.Name;

			// Once the flag is false it stays false until ClearNames runs. With several elements,
			// only the first call finds the box uninitialized, so a second element makes names
			// read-only.
			if (mbNamesEditable)
				mbNamesEditable = this.OnlyOneAttribute || valueName.Uninitialized;

			// With several elements the names are joined into one read-only string. For example,
			// elements "Pump1" and "Pump2" give "Pump1, Pump2". The first element, or a single
			// element, initializes the box instead.
			if (!this.OnlyOneAttribute && !Empty(valueName.EditedObjectString))
				valueName.EditedObjectString += ", " + aname;
			else
				valueName.InitializeObject(aname);

			valueName.Uninitialized = false;
		}

		/// <summary>
		/// Fills in the description field with the specified element's description.
		/// </summary>
		/// <param name="element">
		/// The OSIsoft.AF.Asset.AFBaseElement object to use to fill in the description fields.
		/// </param>
		protected void SetDescriptionField(OSIsoft.AF.Asset.AFBaseElement element)
		{
			if (element == null)
				return;
			
			// Once descriptions differ, later elements are not examined, so the box keeps the
			// first element's text until the state check clears it.
			if (mbDescriptionsEditable)
			{
				string description = element.Description;

				if (mbDescriptionsEditable)
					mbDescriptionsEditable = valueDescription.Uninitialized || description == valueDescription.Text;

				if (valueDescription.Uninitialized)
					valueDescription.InitializeObject(description);

				valueDescription.Uninitialized = false;
			}
		}

		/// <summary>
		/// Fills in the PrimaryParent GroupBox title field with the specified element's ParentElement name.
		/// </summary>
		/// <param name="element">
		/// The OSIsoft.AF.Asset.AFElement object to use to fill in the PrimaryParent GroupBox title field.
		/// </param>
		protected void SetParentField(OSIsoft.AF.Asset.AFElement element)
		{
			if (element == null)
			{
				toolTip.SetToolTip(this.btnParents, String.Empty);
				return;
			}
			
			if (element.Parent != null)
				toolTip.SetToolTip(this.btnParents, String.Format(CultureInfo.CurrentCulture, Properties.Resources.LABEL_PrimaryParent, element.Parent.Name));
			else
				toolTip.SetToolTip(this.btnParents, String.Format(CultureInfo.CurrentCulture, Properties.Resources.LABEL_PrimaryParent, element.Database.Name));
		}

		/// <summary>
		/// Fills in the element template field with the specified element's template name.
		/// </summary>
		/// <param name="element">
		/// The OSIsoft.AF.Asset.AFBaseElement object to use to fill in the name template fields.
		/// </param>
		protected void SetTemplateField(OSIsoft.AF.Asset.AFBaseElement element)
		{
			if (element == null)
				return;

			if (mbTemplatesEditable)
			{
				string atemplate = element.Template != null ? element.Template.Name : String.Empty;

				if (mbTemplatesEditable)
					mbTemplatesEditable = valueTemplate.Uninitialized || String.Equals(atemplate, valueTemplate.Text);

				if (valueTemplate.Uninitialized)
					valueTemplate.InitializeObject(atemplate);

				valueTemplate.Uninitialized = false;
			}
		}

		/// <summary>
		/// Fills in the element category field with the specified element's category names.
		/// </summary>
		/// <param name="element">
		/// The OSIsoft.AF.Asset.AFBaseElement object to use to fill in the category name field.
		/// </param>
		protected void SetCategoryField(OSIsoft.AF.Asset.AFBaseElement element)
		{
			if (element == null)
				return;

			// Do not modify categories for Element Template Extension prohibited elements
			if ((element.Template != null) && !element.Template.AllowElementToExtend)
				this.afCategories.ReadOnly = true;

			string cats = CategoriesListDlg.GetCategoriesString(element);
			// The union collects every category seen on any element, while the intersection keeps
			// only the categories common to all. For example, {A,B} and {B,C} give a union of
			// {A,B,C} and an intersection of {B}, which is the text shown.
			afCategories.CategoryItemsUnion = CategoriesListDlg.MergeItems(afCategories.CategoryItemsUnion, cats);

			if (afCategories.Uninitialized)
			{
				// The first element seeds both the edited text and the intersection. Later
				// elements can only narrow the intersection.
				afCategories.Uninitialized = false;
				afCategories.EditedObjectString = cats;
				afCategories.CategoryItemsIntersection = cats;
			}
			else
			{
				afCategories.CategoryItemsIntersection = CategoriesListDlg.ItemIntersection(afCategories.CategoryItemsIntersection, cats);
				afCategories.Text = afCategories.CategoryItemsIntersection;
			}
		}

		/// <summary>
		/// Fills in the Extended Properties field with the number of attached extended properties.
		/// </summary>
		/// <param name="element">
		/// The OSIsoft.AF.Asset.AFBaseElement object to use to fill in the extended property field.
		/// </param>
		internal void SetExtendedProperties(OSIsoft.AF.Asset.AFBaseElement element)
		{
			if (element == null)
				return;

			try
			{
				linkExtendedProperties.Text = String.Format(Properties.Resources.LABEL_ExtendedProperties, element.ExtendedProperties.Count);
				// The link text length changed, so layout is queued.
				GeneralWorkRequired = true;		// Re-center image
			}
			catch { }
		}

		/// <summary>
		/// Fills in the Annotations field with the number of attached annotations.
		/// </summary>
		/// <param name="element">
		/// The OSIsoft.AF.Asset.AFBaseElement object to use to fill in the annotation field.
		/// </param>
		internal void SetAnnotations(OSIsoft.AF.Asset.AFBaseElement element)
		{
			if (element == null)
				return;

			try
			{
				linkAnnotations.Text = String.Format(Properties.Resources.LABEL_Annotations, element.GetAnnotations().Count);
				GeneralWorkRequired = true;		// Re-center image
			}
			catch { }
		}

		protected AFCategories AFCategories
		{
			get 
			{
				// This is null when no single element is assigned, for example when several
				// elements are selected.
				OSIsoft.AF.Asset.AFBaseElement element = this.AFBaseElement;
				return element != null ? element.Categories : null;
			}

		}

		/// <summary>
		/// Gets the AFCategories object assigned to the database of the current object.
		/// </summary>
		/// <returns>AFCategories object assigned to the selected object database.</returns>
		protected AFCategories GetDatabaseCategories()
		{
			AFCategories dbcats = null;

			// Only a single element supplies the database, so the result is null for a
			// multi-selection.
			OSIsoft.AF.Asset.AFBaseElement element = mAFObject as OSIsoft.AF.Asset.AFBaseElement;
			if (element != null)
				dbcats = element.Database.ElementCategories;
			
			return dbcats;
		}

		#endregion Private methods

		#region AFPropertyPage overrides
		// Overriden methods

		/// <summary>
		/// Saves the data on the page to the AF sever.
		/// </summary>
		/// <returns><c>true</c> if successful; otherwise, <c>false</c>.</returns>
		/// <remarks>AFRefreshServerVersion is not called.</remarks>
		public override bool Save()
		{
			if (this.IsDirty)
			{
				try
				{
					SaveInitializingState(true);

					// Pending control validation must pass before any field is written. If it
					// fails, nothing on the element is changed.
					if (!this.Validate(true))
						return false;

					OSIsoft.AF.Asset.AFBaseElement element = this.AFBaseElement;

					if (AFValid(element))
					{
						// mSetFocusControl is updated before each field is written, so that
						// ResetControlFocus in the finally block can return focus to the control
						// whose write was in progress if an exception escapes.
						mSetFocusControl = this.valueName;
						if (Changed(element.Name, this.valueName))
						{
							element.Name = valueName.Text;
							AFOperations.SetLastOperationToNow();
						}

						mSetFocusControl = this.valueDescription;
						if (Changed(element.Description, this.valueDescription))
							element.Description = valueDescription.Text;
						
						// Do not modify categories for Element Template Extension prohibited elements
						if (element.Template == null || element.Template.AllowElementToExtend)
						{
							mSetFocusControl = afCategories;
							if (this.afCategories.Editing)
							{
								mSetFocusControl = this.afCategories;
								if (UpdateCategories(this.afCategories, this.AFCategories, true))
									UpdateCategoriesText(this.afCategories, this.AFCategories);
							}
						}

						mSetFocusControl = this.cmbDefaultAttribute;
						// Passing false makes an exception propagate out of Save instead of
						// showing the retry dialog, which lets the caller see the failure.
						UpdateDefaultAttribute(false);

						mSetFocusControl = null;
					}
				}
				catch
				{
					throw;
				}
				finally
				{
					ResetControlFocus();
					RestoreInitializingState();
				}
			}

			// The base Save still runs when the page is not dirty.
			return base.Save();
		}
		
		/// <summary>
		/// When overridden in a derived class clears all of the from the custom fields on the page.
		/// </summary>
		/// <param name="element">
		/// The OSIsoft.AF.Asset.AFBaseElement object used to determine the database so
		/// that the correct category items are loaded.
		/// </param>
		protected void ClearFields(OSIsoft.AF.Asset.AFBaseElement element)
		{
			ClearNames();
			ClearDescriptions();
			ClearTemplates();
			ClearCategories(element);
			IntializeComboBox(cmbDefaultAttribute, true);
		}

		/// <summary>
		/// When overridden in a derived class clears all of the from the custom fields on the page.
		/// </summary>
		protected override void ClearFields()
		{
			ClearFields(null);
		}

		/// <summary>
		/// Gets the current page element.
		/// </summary>
		/// <returns>An OSIsoft.AF.Asset.AFBaseElement instance.</returns>
		protected OSIsoft.AF.Asset.AFBaseElement GetElement()
		{
			// For a multi-selection, the first object stands for the selection. The result may be
			// null if that object is not an element.
			OSIsoft.AF.Asset.AFBaseElement element = null;

			if (mAFObject != null)
				element = mAFObject as OSIsoft.AF.Asset.AFBaseElement;
			else if (mObjects != null && mObjects.Length > 0)
				element = mObjects[0] as OSIsoft.AF.Asset.AFBaseElement;

			return element;
		}

		/// <summary>
		/// When overridden in a derived class fills in all of the custom fields on the page.
		/// </summary>
		protected override void FillInFields()
		{
			// This guards against re-entry while the page is already initializing, for example
			// from control events fired during the fill.
			if (Initializing)
				return;

			try
			{
				FillingInFields = true;

				this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
				SaveInitializingState(true);

				OSIsoft.AF.Asset.AFBaseElement element = GetElement();

				// Every field is cleared before refilling, so that the Set*Field methods see
				// Uninitialized and start a fresh merge.
				ClearFields(element);
				Boolean ValidPropertyValues = true;

				OSIsoft.AF.Asset.AFBaseElement el = mAFObject as OSIsoft.AF.Asset.AFBaseElement;
				if (el != null)
				{
					// For an invalid single element, this returns inside the try block. The
					// finally block still restores state and places links, but the state checks
					// below are skipped.
					if (!AFValid(el))
						return;

					mIsValidAFObject = true;

					SetNameField(el);
					SetDescriptionField(el);
					SetParentField(el as OSIsoft.AF.Asset.AFElement);
					SetTemplateField(el);
					SetCategoryField(el);
					SetExtendedProperties(el);
					SetAnnotations(el);

					AddElementEvent(el);
					if (el.Template != null)	// Add element template event handler
						AddElementTemplateEvent(el.Template);

					btnEventFrames.Visible = AFHelper.EventFramesSupported(el.PISystem);

					btnChildren.Enabled = true;
					btnConnections.Enabled = true;
					btnEventFrames.Enabled = true;
					btnLayers.Enabled = true;
					btnModels.Enabled = true;
					btnNotifications.Enabled = AFHelper.PianoLoaded();
					btnParents.Enabled = true;
				}
				else if (mObjects != null && mObjects.Length > 0)
				{
					for (int i = 0; i < mObjects.Length; i++)
					{
						el = mObjects[i] as OSIsoft.AF.Asset.AFBaseElement;
						if (!AFValid(el))
							continue;

						mIsValidAFObject = true;

						SetNameField(el);
						SetDescriptionField(el);
						SetParentField(el as OSIsoft.AF.Asset.AFElement);
						SetTemplateField(el);
						SetCategoryField(el);
						SetExtendedProperties(el);
						SetAnnotations(el);

						AddElementEvent(el);
						if (el.Template != null)	// Add element template event handler
							AddElementTemplateEvent(el.Template);
					}

					// Navigation links act on a single element, so they are all disabled for a
					// multi-element selection.
					btnChildren.Enabled = false;
					btnConnections.Enabled = false;
					btnEventFrames.Enabled = false;
					btnLayers.Enabled = false;
					btnModels.Enabled = false;
					btnNotifications.Enabled = false;
					btnParents.Enabled = false;
				}
				else
					ValidPropertyValues = false;

				if (ValidPropertyValues)
				{
					CheckNamesState();
					CheckDescriptionsState();
					CheckTemplatesState();
					CheckDefaultAttributeState();
					SetTypeField();
					
					// WorkItem rm227634
					if (mObjects == null || mObjects.Length == 0)
						UpdateAttributes(el);
					else
						this.cmbDefaultAttribute.ReadOnly = true;
				}
			}
			catch
			{}
			finally
			{
				RestoreInitializingState();

				// Links are placed after every fill, because the extended-property and annotation
				// counts change the link widths.
				PlaceLinks();

				FillingInFields = false;
				// This is set so that the next ExecutePostProcessEvent reruns the state checks.
				this.FieldCleared = true;
				this.Cursor = Cursors.Default;
			}
		}

		#endregion AFPropertyPage overrides

		#region AFPropertyPage overrides: Properties

		/// <summary>
		/// Gets or sets the control's associated AF object.
		/// </summary>
		/// <value>
		/// OSIsoft.AF.Asset.AFBaseElement object associated with this control (mAFObject value).
		/// </value>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Bindable(false), Browsable(false)]
		public override Object AFObject
		{
			get { return mAFObject; }

			set 
			{
				// Any name edits pending for the previous object are discarded before the new
				// value is routed.
				this.ResetNameTextBoxEditedFlag();

				OSIsoft.AF.Asset.AFBaseElement element = value as OSIsoft.AF.Asset.AFBaseElement;
				if (element != null)
				{
					this.AFBaseElement = element;
					return;
				}

				// An object array goes through Elements, which handles deduplication and
				// single-object collapsing. Other values are ignored.
				Object[] objs = value as Object[];
				if (objs != null)
				{
					this.Elements = objs;
				}
			}
		}

		#endregion AFPropertyPage overrides: Properties

		#region Public properties

		/// <summary>
		/// Gets or sets the array of OSIsoft.AF.Asset.AFBaseElement objects assigned to this property page.
		/// </summary>
		/// <remarks>
		/// <para>
		/// AFObject is used as the default property for data binding (the AFObject setter is invoked).
		/// </para>
		/// </remarks>
		/// <value>
		/// The set of OSIsoft.AF.Asset.AFBaseElement objects to be displayed
		/// on this page, <c>null</c> if none.
		/// </value>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Bindable(false), Browsable(false)]
		public Object[] Elements
		{
			// m_objs is a reference to support multiple objects

			// Prevent designer from serializing
			get { return mObjects; }

			set
			{
				this.ResetNameTextBoxEditedFlag();

				mIsValidAFObject = false;

				// Add this object to the list of remembered objects
				Object OldObject = (mAFObject != null) ? mAFObject : mObjects;

				// Duplicates are dropped before the count is checked, so a selection that repeats
				// one element twice is treated as a single element and gets the editable
				// single-object path below.
				mObjects = RemoveDuplicates(value);

				// Link the object, if it an appropriately typed object
				if (mObjects != null && mObjects.Length == 1)
					mAFObject = mObjects[0] as OSIsoft.AF.Asset.AFBaseElement;
				else
					mAFObject = null;

				// If it is a new set of database objects, remove the existing event handling
				if (!(ObjectsMatch(OldObject, (mAFObject != null) ? mAFObject : mObjects)))
					RemoveAllAFEvents();

				if (mAFObject != null)
					afCategories.AFObject = mAFObject;
				else
					afCategories.AFObjects = mObjects;

				FillInFields();
				this.Invalidate();
			}
		}

		/// <summary>
		/// Gets or sets the control's associated AF element (same as AFObject overrideable property).
		/// </summary>
		/// <value>
		/// OSIsoft.AF.Asset.AFBaseElement object (from mAFObject value) associated with this control.
		/// </value>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Bindable(false), Browsable(false)]
		public OSIsoft.AF.Asset.AFBaseElement AFBaseElement
		{
			// Prevent designer from serializing
			get { return mAFObject as OSIsoft.AF.Asset.AFBaseElement; }

			set 
			{
				this.ResetNameTextBoxEditedFlag();

				mIsValidAFObject = false;

				// While the page is hidden, filling is deferred until load by setting
				// UpdateOnLoad. When the page is visible, the base class is told to skip its own
				// load update, and LoadUpdate is called directly below instead.
				if (!this.Visible)
					this.UpdateOnLoad = true;
				else
					this.IgnoreBaseUpdateLoad = true;

				// The base setter stores the value into mAFObject. The categories control and the
				// validity flag are set afterwards so that they read the stored value.
				base.AFObject = value;
				afCategories.AFObject = mAFObject;

				mIsValidAFObject = mAFObject is OSIsoft.AF.Asset.AFBaseElement;
				mSetFocusControl = null;

				if (!this.UpdateOnLoad)
					LoadUpdate();

				// This is cleared again so that later base load updates run normally. It stays set
				// only for the duration of this assignment.
				this.IgnoreBaseUpdateLoad = false;
			}
		}

		#endregion Public properties

		#region Event handlers

		/// <summary>
		/// Extends the base OnLoad method to perform additional processing.
		/// </summary>
		/// <param name="e">
		/// An EventArgs that contains event data.
		/// </param>
		/// <remarks><filterpriority>2</filterpriority></remarks>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad (e);

			bool bLoaded = AFHelper.PianoLoaded();
			btnNotifications.Visible = bLoaded;
			btnNotifications.Enabled = bLoaded;
			PlaceLinks();

			this.AdjustControlsForLocalization = true;
		}

		/// <summary>
		/// Provides a handler for localization of the page controls.
		/// </summary>
		protected override void AdjustTheControlsForLocalization()
		{
			// Call the base method to do the general dialog localization along with
			// localization of the GroupBox directly contained on this dialog.
			base.AdjustTheControlsForLocalization();

			if (!this.AutoLayoutChildren)
				return;

			// Localization was done above and now the buttons must be resized.
			// This is required because the button tooltips were just localized which
			// causes the resize event and realigning of the buttons.
			LayoutTheControls();
		}

		/// <summary>
		/// Occurs when an asynchronous LoadUpdate request has been queued.
		/// </summary>
		/// <remarks><filterpriority>2</filterpriority></remarks>
		protected override void LoadUpdate()
		{
			FillInFields();
			// Fields are filled before the base load update runs.
			base.LoadUpdate();
		}

		private void btnTemplate_Click(object sender, EventArgs e)
		{
			try
			{
				this.Cursor = Cursors.WaitCursor;

				if (this.AFBaseElement != null && this.AFBaseElement.Template != null)
				{
					AFOperations.ShowProperties(this, this.AFBaseElement.Template, this.AFContext, this.AFPath, this.AFFilter, this.ReadOnlyState, AFIdentity.None);
				}
			}
			catch (Exception ex)
			{
				DisplayErrorMessage(null, ex);
			}
			finally
			{
				this.Cursor = Cursors.Default;
			}
		}

		private void btnParents_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			try
			{
				this.Cursor = Cursors.WaitCursor;
				if (this.AFBaseElement != null && this.AFBaseElement is OSIsoft.AF.Asset.AFElement)
				{
					object node = null;

					AFOperations.FindParents(this, this.AFBaseElement as OSIsoft.AF.Asset.AFElement, null, out node);

					if (node != null)
						OnItemDoubleClick(new SelectionChangeEventArgs(node));
				}
			}
			catch (Exception ex)
			{
				DisplayErrorMessage(null, ex);
			}
			finally
			{
				this.Cursor = Cursors.Default;
			}
		}

		private void btnModels_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			try
			{
				this.Cursor = Cursors.WaitCursor;
				if (this.AFBaseElement != null)
				{
					object node = null;

					AFOperations.FindModels(this, this.AFBaseElement, this.AFContext, true, out node);

					if (node != null)
						OnItemDoubleClick(new SelectionChangeEventArgs(node));
				}
			}
			catch (Exception ex)
			{
				DisplayErrorMessage(null, ex);
			}
			finally
			{
				this.Cursor = Cursors.Default;
			}
		}

		private void btnLayers_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			try
			{
				this.Cursor = Cursors.WaitCursor;
				if (this.AFBaseElement as OSIsoft.AF.Asset.AFElement != null)
				{
					AFOperations.ShowLayers(this, this.AFBaseElement as OSIsoft.AF.Asset.AFElement, this.AFContext, this.ReadOnlyState);
				}
			}
			catch (Exception ex)
			{
				DisplayErrorMessage(null, ex);
			}
			finally
			{
				this.Cursor = Cursors.Default;
			}
		}

		private void btnConnections_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			try
			{
				this.Cursor = Cursors.WaitCursor;
				if (this.AFBaseElement as OSIsoft.AF.Asset.AFElement != null)
				{
					AFOperations.ShowConnections(this, this.AFBaseElement as OSIsoft.AF.Asset.AFElement, this.AFContext, this.ReadOnlyState);
				}
			}
			catch (Exception ex)
			{
				DisplayErrorMessage(null, ex);
			}
			finally
			{
				this.Cursor = Cursors.Default;
			}
		}

		private void btnChildren_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			if (!AFValid(this.AFBaseElement))
				return;

			// This uses ReadOnly rather than ReadOnlyState, unlike the neighbouring links.
			object node = AFOperations.FindChildren(this, this.AFBaseElement, this.AFContext, this.ReadOnly);

			if (node != null)
				OnItemDoubleClick(new SelectionChangeEventArgs(node));
		}

		private void linkExtendedProperties_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			if (this.AFBaseElement != null)
				AFOperations.EditExtendedProperties(this, this.AFBaseElement, ReadOnlyState);
		}

		private void btnNotifications_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			// The notifications link is shown only when this check passes in OnLoad. The check is
			// repeated on click.
			if (!AFHelper.PianoLoaded())
				return;

			try
			{
				this.Cursor = Cursors.WaitCursor;
				OSIsoft.AF.Asset.AFElement element = this.AFBaseElement as OSIsoft.AF.Asset.AFElement;
				if (element != null)
				{
					object node = null;

					AFOperations.FindNotifications(this, element, out node);

					if (node != null)
						OnItemDoubleClick(new SelectionChangeEventArgs(node));
				}
			}
			catch (Exception ex)
			{
				DisplayErrorMessage(null, ex);
			}
			finally
			{
				this.Cursor = Cursors.Default;
			}
		}

		private void btnEventFrames_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			try
			{
				this.Cursor = Cursors.WaitCursor;
				OSIsoft.AF.Asset.AFElement element = this.AFBaseElement as OSIsoft.AF.Asset.AFElement;
				if (element != null)
				{
					object node = null;

					AFOperations.FindEventFrames(this, element, out node);

					if (node != null)
						OnItemDoubleClick(new SelectionChangeEventArgs(node));
				}
			}
			catch (Exception ex)
			{
				DisplayErrorMessage(null, ex);
			}
			finally
			{
				this.Cursor = Cursors.Default;
			}
		}

		/// <summary>
		/// Event-frame text can change width, for example on localization, so all links are
		/// repositioned when it resizes.
		/// </summary>
		private void btnEventFrames_Resize(object sender, EventArgs e)
		{
			PlaceLinks();
		}

		private void linkSecurity_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			AFOperations.EditSecurity(this, this.AFObject, this.ReadOnlyState);
		}

		private void AFGeneralElementPage_Resize(object sender, EventArgs e)
		{
			// The page splits at its midpoint. For example, at a width of 600, the template and
			// categories fields end near 300, and the type and default-attribute fields start at
			// 304.
			int iMiddle = this.Width / 2;

			// The value fields start 4 pixels right of the widest label. For example, label rights
			// of 70, 80, 60 and 75 put the fields at 84.
			int iPosition = new List<int> { label1.Right, label2.Right, label3.Right, label4.Right }.Max() + 4;
			valueName.Left = iPosition;
			valueDescription.Left = iPosition;
			valueTemplate.Left = iPosition;
			afCategories.Left = iPosition;

			// This is clamped at zero so that a page narrower than the label column does not
			// produce a negative width.
			int iWidth = Math.Max(0, iMiddle - valueTemplate.Left);

			valueName.Width = Width - valueName.Left - 4;
			valueDescription.Width = Width - valueDescription.Left - 4;
			// The width leaves room for the template button plus a 1-pixel gap.
			valueTemplate.Width = iWidth - btnTemplate.Width - 1;
			btnTemplate.Left = valueTemplate.Right + 1;

			afCategories.Width = iWidth;

			// All of the stuff to the right
			int iRight = iMiddle + 4;
			label6.Left = iRight;
			label7.Left = iRight;

			int iNewTextLeft = new List<int> { label6.Right, label7.Right }.Max() + 4;
			txtType.Left = iNewTextLeft;
			cmbDefaultAttribute.Left = iNewTextLeft;

			int iNewTextWidth = Width - txtType.Left - 4;
			txtType.Width = iNewTextWidth;
			cmbDefaultAttribute.Width = iNewTextWidth;
		}

		private void linkAnnotations_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			AFOperations.EditAnnotations(this, this.AFObject, this.ReadOnly);
		}

		private void linkLocation_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			AFOperations.EditObjectsTraits(this, this.AFObject, this.ReadOnly, AFAttributeTraitClass.Location, null);
		}

		private void linkHeatlh_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			AFOperations.EditObjectsTraits(this, this.AFObject, this.ReadOnly, AFAttributeTraitClass.Health, null);
		}

		#endregion Event handlers

		#endregion Working

		#region Component Designer generated code

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AFGeneralElementPage));
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.valueName = new AFTextBoxCtrl();
			this.valueDescription = new AFTextBoxCtrl();
			this.valueTemplate = new AFValueCell();
			this.btnTemplate = new System.Windows.Forms.Button();
			this.afCategories = new AFCategoriesCtrl();
			this.lblFind = new System.Windows.Forms.Label();
			this.btnParents = new System.Windows.Forms.LinkLabel();
			this.btnModels = new System.Windows.Forms.LinkLabel();
			this.btnLayers = new System.Windows.Forms.LinkLabel();
			this.btnConnections = new System.Windows.Forms.LinkLabel();
			this.btnChildren = new System.Windows.Forms.LinkLabel();
			this.label6 = new System.Windows.Forms.Label();
			this.txtType = new System.Windows.Forms.TextBox();
			this.cmbDefaultAttribute = new AFComboBox();
			this.label7 = new System.Windows.Forms.Label();
			this.toolTip = new System.Windows.Forms.ToolTip(this.components);
			this.linkExtendedProperties = new System.Windows.Forms.LinkLabel();
			this.btnNotifications = new System.Windows.Forms.LinkLabel();
			this.btnEventFrames = new System.Windows.Forms.LinkLabel();
			this.linkSecurity = new System.Windows.Forms.LinkLabel();
			this.linkAnnotations = new System.Windows.Forms.LinkLabel();
			this.linkLocation = new System.Windows.Forms.LinkLabel();
			this.linkHealth = new System.Windows.Forms.LinkLabel();
			this.SuspendLayout();
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// label3
			// 
			resources.ApplyResources(this.label3, "label3");
			this.label3.Name = "label3";
			// 
			// label4
			// 
			resources.ApplyResources(this.label4, "label4");
			this.label4.Name = "label4";
			// 
			// valueName
			// 
			resources.ApplyResources(this.valueName, "valueName");
			this.valueName.Name = "valueName";
			// 
			// valueDescription
			// 
			resources.ApplyResources(this.valueDescription, "valueDescription");
			this.valueDescription.Name = "valueDescription";
			// 
			// valueTemplate
			// 
			resources.ApplyResources(this.valueTemplate, "valueTemplate");
			this.valueTemplate.AutoValidate = System.Windows.Forms.AutoValidate.EnablePreventFocusChange;
			this.valueTemplate.DisplayDigits = -5;
			this.valueTemplate.Name = "valueTemplate";
			// 
			// btnTemplate
			// 
			resources.ApplyResources(this.btnTemplate, "btnTemplate");
			this.btnTemplate.Name = "btnTemplate";
			this.btnTemplate.Click += new System.EventHandler(this.btnTemplate_Click);
			// 
			// afCategories
			// 
			resources.ApplyResources(this.afCategories, "afCategories");
			this.afCategories.AutoValidate = System.Windows.Forms.AutoValidate.EnablePreventFocusChange;
			this.afCategories.Name = "afCategories";
			this.afCategories.ReadOnly = true;
			// 
			// lblFind
			// 
			resources.ApplyResources(this.lblFind, "lblFind");
			this.lblFind.Name = "lblFind";
			// 
			// btnParents
			// 
			resources.ApplyResources(this.btnParents, "btnParents");
			this.btnParents.Name = "btnParents";
			this.btnParents.TabStop = true;
			this.btnParents.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.btnParents_LinkClicked);
			// 
			// btnModels
			// 
			resources.ApplyResources(this.btnModels, "btnModels");
			this.btnModels.Name = "btnModels";
			this.btnModels.TabStop = true;
			this.btnModels.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.btnModels_LinkClicked);
			// 
			// btnLayers
			// 
			resources.ApplyResources(this.btnLayers, "btnLayers");
			this.btnLayers.Name = "btnLayers";
			this.btnLayers.TabStop = true;
			this.btnLayers.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.btnLayers_LinkClicked);
			// 
			// btnConnections
			// 
			resources.ApplyResources(this.btnConnections, "btnConnections");
			this.btnConnections.Name = "btnConnections";
			this.btnConnections.TabStop = true;
			this.btnConnections.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.btnConnections_LinkClicked);
			// 
			// btnChildren
			// 
			resources.ApplyResources(this.btnChildren, "btnChildren");
			this.btnChildren.Name = "btnChildren";
			this.btnChildren.TabStop = true;
			this.btnChildren.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.btnChildren_LinkClicked);
			// 
			// label6
			// 
			resources.ApplyResources(this.label6, "label6");
			this.label6.Name = "label6";
			// 
			// txtType
			// 
			resources.ApplyResources(this.txtType, "txtType");
			this.txtType.Name = "txtType";
			this.txtType.ReadOnly = true;
			this.txtType.TabStop = false;
			// 
			// cmbDefaultAttribute
			// 
			resources.ApplyResources(this.cmbDefaultAttribute, "cmbDefaultAttribute");
			this.cmbDefaultAttribute.Name = "cmbDefaultAttribute";
			// 
			// label7
			// 
			resources.ApplyResources(this.label7, "label7");
			this.label7.Name = "label7";
			// 
			// toolTip
			// 
			this.toolTip.ShowAlways = true;
			// 
			// linkExtendedProperties
			// 
			resources.ApplyResources(this.linkExtendedProperties, "linkExtendedProperties");
			this.linkExtendedProperties.Name = "linkExtendedProperties";
			this.linkExtendedProperties.TabStop = true;
			this.linkExtendedProperties.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkExtendedProperties_LinkClicked);
			// 
			// btnNotifications
			// 
			resources.ApplyResources(this.btnNotifications, "btnNotifications");
			this.btnNotifications.Name = "btnNotifications";
			this.btnNotifications.TabStop = true;
			this.btnNotifications.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.btnNotifications_LinkClicked);
			// 
			// btnEventFrames
			// 
			resources.ApplyResources(this.btnEventFrames, "btnEventFrames");
			this.btnEventFrames.Name = "btnEventFrames";
			this.btnEventFrames.TabStop = true;
			this.btnEventFrames.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.btnEventFrames_LinkClicked);
			this.btnEventFrames.Resize += new System.EventHandler(this.btnEventFrames_Resize);
			// 
			// linkSecurity
			// 
			resources.ApplyResources(this.linkSecurity, "linkSecurity");
			this.linkSecurity.Name = "linkSecurity";
			this.linkSecurity.TabStop = true;
			this.linkSecurity.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkSecurity_LinkClicked);
			// 
			// linkAnnotations
			// 
			resources.ApplyResources(this.linkAnnotations, "linkAnnotations");
			this.linkAnnotations.Name = "linkAnnotations";
			this.linkAnnotations.TabStop = true;
			this.linkAnnotations.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkAnnotations_LinkClicked);
			// 
			// linkLocation
			// 
			resources.ApplyResources(this.linkLocation, "linkLocation");
			this.linkLocation.Name = "linkLocation";
			this.linkLocation.TabStop = true;
			this.linkLocation.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLocation_LinkClicked);
			// 
			// linkHealth
			// 
			resources.ApplyResources(this.linkHealth, "linkHealth");
			this.linkHealth.Name = "linkHealth";
			this.linkHealth.TabStop = true;
			this.linkHealth.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkHeatlh_LinkClicked);
			// 
			// AFGeneralElementPage
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.Transparent;
			this.Controls.Add(this.linkHealth);
			this.Controls.Add(this.linkLocation);
			this.Controls.Add(this.linkAnnotations);
			this.Controls.Add(this.linkSecurity);
			this.Controls.Add(this.cmbDefaultAttribute);
			this.Controls.Add(this.label7);
			this.Controls.Add(this.btnEventFrames);
			this.Controls.Add(this.btnNotifications);
			this.Controls.Add(this.txtType);
			this.Controls.Add(this.label6);
			this.Controls.Add(this.btnParents);
			this.Controls.Add(this.btnModels);
			this.Controls.Add(this.afCategories);
			this.Controls.Add(this.linkExtendedProperties);
			this.Controls.Add(this.btnLayers);
			this.Controls.Add(this.valueTemplate);
			this.Controls.Add(this.btnConnections);
			this.Controls.Add(this.valueDescription);
			this.Controls.Add(this.valueName);
			this.Controls.Add(this.btnChildren);
			this.Controls.Add(this.btnTemplate);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.lblFind);
			this.Controls.Add(this.label1);
			this.Name = "AFGeneralElementPage";
			this.Resize += new System.EventHandler(this.AFGeneralElementPage_Resize);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion Component Designer generated code
	}
}
