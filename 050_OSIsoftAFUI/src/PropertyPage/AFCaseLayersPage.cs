using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using OSIsoft.AF;
using OSIsoft.AF.Modeling;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.EventFrame;

namespace OSIsoft.AF.UI.PropertyPage
{
	/// <summary>
	/// Property page listing the layers of a case's model and which of them the case uses.
	/// </summary>
	public class AFCaseLayersPage : AFPropertyPage
	{
		/// <summary>
		/// Created on first use and kept for the life of the page. FillInFields binds the list to
		/// this empty collection first, so a case with no model does not keep showing the previous
		/// case's layers.
		/// </summary>
		private AFNamedCollectionList<AFLayer> mEmptyLayers = null;

		#region Control Events

		/// <summary>
		/// For MS Windows Forms Designer support
		/// </summary>
		private System.ComponentModel.IContainer components;
		private AFListPage afListPage;
		private ContextMenuStrip contextMenuStrip;
		private ToolStripMenuItem selectAllToolStripMenuItem;
		private ToolStripMenuItem unselectAllToolStripMenuItem;

		#endregion

		#region Default Constructor

		/// <summary>Constructor</summary>
		public AFCaseLayersPage()
		{
			// Required for MS Windows Forms Designer support
			InitializeComponent();

			HelpFile = "AF.chm";
			HelpTopic = @"GUID-E7EC2CE3-7C19-4CAE-B74A-867661FCF15D.html";

			// This page adds and removes rows itself in object_Changed, when the model reports
			// that layers were added or removed.
			afListPage.ContainerOverridesAddRemoves = true;

			// When this property page is deriving from hosted OCX control
			// messages are not being transferred between the forms
			// Setting this flag will make sure all NotifyParent object messages
			// by-pass the OCX and are propagated immediately.
			SetUpdateImmediately();
		}

		#endregion

		/// <summary>Raised within <c>LoadUpdate()</c> to provide an opportunity
		/// for classes deriving from AFBaseUserControl to perform any activities post
		/// the UserControl being updated synchronously.</summary>
		protected override void PostUpdateImmediatelyComplete()
		{
			base.PostUpdateImmediatelyComplete ();
		}
		/// <summary>Set the control read-only state properly.</summary>
		protected void CheckControlState()
		{
			afListPage.ReadOnly = ReadOnlyState;
		}

		#region Properties

		/// <summary>Gets or sets the object to expose in the property page.
		/// Supported classes/types:
		///     AFCase
		/// </summary>
		[Browsable(false), Bindable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override object AFObject
		{
			get
			{
				return mAFObject;
			}
			set
			{
				AFCase newType = value as AFCase;
				if (newType != null)
				{
					AFCase = newType;
				}
			}
		}

		/// <summary>Gets and sets the member AFCase object.</summary>
		[Browsable(false), Bindable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public AFCase AFCase
		{
			get
			{
				return mAFObject as AFCase;
			}
			set
			{
				// Stays false while the object is being swapped, and is set again once the new
				// value is known to be an AFCase.
				mIsValidAFObject = false;
				// A hidden page waits and loads when it is shown. A visible page tells the base
				// not to load, because LoadUpdate below does it exactly once.
				if (!this.Visible)
				{
					UpdateOnLoad = true;
				}
				else
				{
					IgnoreBaseUpdateLoad = true;
				}
				// Set the object
				base.AFObject = value;

				AFCase theCase = mAFObject as AFCase;

				if (theCase != null)
				{
					// The case, and its Target if it has one, are registered so that their changes
					// reach object_Changed.
					AddObjectEvent(theCase);
					if (theCase.Target != null)
					{
						AddObjectEvent(theCase.Target);
					}
				}
				mIsValidAFObject = mAFObject is AFCase;
				mSetFocusControl = null;
				// Update the UI
				if (UpdateOnLoad == false)
				{
					LoadUpdate();
				}
				// This is cleared after the load, so later base updates behave normally again.
				IgnoreBaseUpdateLoad = false;
			}
		}

		/// <summary>Flag indicating if the label control containing the parent name 
		/// (where applicable) should be displayed or not.</summary>
		[Browsable(true), Bindable(true), DefaultValue(true), Category("AF"),
		Description("Flag indicating if the label control containing the parent name (where applicable) should be displayed or not.")]
		public override bool DisplayPathLabel
		{
			get
			{
				return afListPage.DisplayPathLabel;
			}
			set
			{
				afListPage.DisplayPathLabel = value;
			}
		}
		#endregion

		#region Members

		/// <summary>Performs the load update to the UI</summary>
		protected override void LoadUpdate()
		{
			// fill the data in the fields
			FillInFields();

			base.LoadUpdate();
		}
		/// <summary>
		/// Retrieves the AFCase from the control.
		/// </summary>
		protected AFCase GetCase()
		{
			AFCase theCase = null;
			if (mAFObject != null)
			{
				theCase = mAFObject as AFCase;
			}
			return theCase;
		}
		public override bool Save()
		{
			if (IsDirty)
			{
				try
				{
					SaveInitializingState(true);

					// Call the custom validation code
					bool isValid = this.Validate(true);

					// Return if the validation was not successful
					if (!isValid) return false;

					if (AFBaseUserControl.AFValid(GetCase()))
					{
						mSetFocusControl = afListPage;
						mSetFocusControl = null;
					}
				}
				catch (System.Exception)
				{
					throw;
				}
				finally
				{
					// Set the focus to the control that needs to receive focus as that control is
					// about to become disabled/invisible
					ResetControlFocus();
					RestoreInitializingState();
				}
			}
			return base.Save();
		}
		private AFNamedCollectionList<AFLayer> EmptyLayers
		{
			get
			{
				if (mEmptyLayers == null)
				{
					mEmptyLayers = new AFNamedCollectionList<AFLayer>();
				}
				return mEmptyLayers;
			}
		}
		private AFLayer GetModelLayer(AFCase theCase, Guid ID)
		{
			if (theCase == null)
			{
				return null;
			}

			AFLayer modelLayer = null;

			if (theCase.Model != null)
			{
				// The model's layers are indexed by Guid. A case without a model gives null.
				modelLayer = theCase.Model.Layers[ID];
			}

			return modelLayer;
		}
		private void UpdateCheck(AFLayer layer, bool bChecked)
		{
			if (layer == null) return;
			try
			{
				AFListView parentUC = afListPage.AFListView;
				if (parentUC != null)
				{
					ListViewItem item = parentUC.FindTag(layer);
					if (item != null)
					{
						item.Checked = bChecked;
					}
				}
			}
			catch (System.Exception)
			{
			}
		}

		protected override void object_Changed(object sender, AFChangedEventArgs e)
		{
			AFCase theCase = sender as AFCase;

			try
			{
				SaveInitializingState(true);
				// Only events from the case currently shown change the check marks or the parent
				// name.
				if (theCase != null && object.Equals(theCase, GetCase()))
				{
					if (e.Action == AFChangeAction.Change)
					{
						// Reloading is skipped while the page is dirty, so the user's unsaved
						// check changes are not overwritten.
						if (PageDirtyFlag == false)
						{
							UpdateLayers(GetCase());
						}
					}
					else if (e.Action == AFChangeAction.SubObjectAdd || e.Action == AFChangeAction.SubObjectRemove)
					{
						if (e.Identity == AFIdentity.Layers)
						{
							// AddFilter means the layer is now in the case, so it is checked.
							// RemovedFilter unchecks it. e.ID is looked up in the case's model.
							bool isChecked = e.Action == AFChangeAction.SubObjectAdd;
							AFLayer modelLayer = GetModelLayer(theCase, e.ID);
							if (modelLayer != null)
							{
								UpdateCheck(modelLayer, isChecked);
							}
						}
					}
					else if (e.Action == AFChangeAction.Rename)
					{
						afListPage.SetParentName(AFHelper.GetName(theCase));
					}
					else if (e.Action == AFChangeAction.Refresh)
					{
						ReintializeAllInvoke();
					}
				}
				else if (e.IsSubObjectEvent && e.Identity == AFIdentity.Layers && (sender as AFModel) != null)
				{
					if (e.Action == AFChangeAction.SubObjectAdd)
					{
						afListPage.AddObject(sender, e, true);
					}
					else if (e.Action == AFChangeAction.SubObjectRemove)
					{
						afListPage.RemoveObject(e, null);
					}
				}
			}
			catch (System.Exception)
			{
			}
			finally
			{
				RestoreInitializingState();
			}

			// The base handler still runs when the handling above throws, because the exception is
			// swallowed first.
			base.object_Changed(sender, e);
		}
		private void UpdateLayers(AFCase theCase)
		{
			if (theCase == null) return;
			try
			{
				AFListView parentUC = afListPage.AFListView;
				if (parentUC != null)
				{
					// This only sets checks and never clears them. Layers of the case that have no
					// row in the list are skipped.
					foreach (AFLayer layer in theCase.Layers)
					{
						ListViewItem item = parentUC.FindTag(layer);
						if (item != null)
						{
							item.Checked = true;
						}
					}
				}
				afListPage.SetParentName(AFHelper.GetName(theCase));
			}
			catch (System.Exception)
			{
			}
		}

		/// <summary>Fills the layer list based on the model of the selected case</summary>
		protected override void FillInFields()
		{
			if (Initializing) return;
			try
			{
				// Keep track of the SaveInitialization Flag as this method may be called at any time
				SaveInitializingState(true);
				FillingInFields = true;

				// Assign the cursor to a wait cursor
				this.Cursor = Cursors.WaitCursor;

				// give the SaveInitializingState flag a chance to initialize
				SaveInitializingState(true);
				// The list and the parent name are reset before the new case is read, so a null
				// case or a missing model leaves them empty.
				afListPage.SetAFCollection(EmptyLayers, null, null, null);
				afListPage.SetParentName(string.Empty);

				AFCase theCase = GetCase();
				if (theCase != null)
				{
					mIsValidAFObject = true;
					AFModel model = theCase.Model;
					if (model != null)
					{
						AFLayers layers = model.Layers;
						// The rows come from the model's layers. The case's own Layers only decide
						// which rows are checked.
						afListPage.SetAFCollection(layers, theCase, AFPath, AFFilter);
						UpdateLayers(theCase);
					}
				}
			}
			catch (System.Exception)
			{
			}
			finally
			{
				// Restore the save initializing state
				RestoreInitializingState();

				FillingInFields = false;
				FieldCleared = true;

				// Restore the save initializing state
				RestoreInitializingState();

				// Rebinding the list can change its state, so read-only is applied again after
				// every refill.
				afListPage.ReadOnly = ReadOnlyState;

				// Assign the cursor to the default cursor
				this.Cursor = Cursors.Default;
			}
		}
		private void UpdateLayer(AFCase theCase, AFLayer layer, bool checkedInList)
		{
			if (layer != null)
			{
				// The collection is changed and the page marked dirty only when the list and the
				// case disagree. A repeated check or uncheck therefore does nothing. theCase must
				// not be null.
				bool inCase = theCase.Layers.Contains(layer);
				if (checkedInList && !inCase)
				{
					theCase.Layers.Add(layer);
					PageDirtyFlag = true;
				}
				else if (!checkedInList && inCase)
				{
					theCase.Layers.Remove(layer);
					PageDirtyFlag = true;
				}
			}
		}
		private void afListPage_ItemChecked(object sender, ItemCheckedEventArgs e)
		{
			// Check changes raised while the page is initializing are ignored.
			if (Initializing) return;

			bool bRestoreInitializingFlag = false;
			try
			{
				this.Cursor = Cursors.WaitCursor;
				// The change is written to the case right away only in immediate mode. Otherwise
				// the page is just marked dirty.
				if (e.Item != null && (WriteChangesImmediately || UpdateImmediately))
				{
					bool checkedInList = e.Item.Checked;

					// The object is checked out before the case's layers are changed.
					CallTheCheckOutNoInitializingCheck(this);

					// Keep track of the SaveInitialization Flag as this method may be called at any time
					SaveInitializingState(true);
					// The flag makes sure finally restores only a state that was saved. That
					// includes the early return when there is no case.
					bRestoreInitializingFlag = true;

					AFCase theCase = GetCase();
					if (theCase == null)
					{
						return;
					}

					AFLayer layer = e.Item.Tag as AFLayer;
					if (layer != null)
					{
						UpdateLayer(theCase, layer, checkedInList);
					}
				}
				else
				{
					PageDirtyFlag = true;
				}
			}
			catch (System.Exception ex)
			{
				DisplayErrorMessage(ex);
			}
			finally
			{
				if (bRestoreInitializingFlag)
				{
					// Restore the state of save initialization
					RestoreInitializingState();
				}
				this.Cursor = Cursors.Default;
			}
		}
		private void selectAllToolStripMenuItem_Click(object sender, EventArgs e)
		{
			if (Initializing) return;
			try
			{
				// Keep track of the SaveInitialization Flag as this method may be called at any time
				SaveInitializingState(true);

				this.Cursor = Cursors.WaitCursor;
				int count = afListPage.AFListView.Items.Count;
				if (count > 0)
				{
					for (int i = 0; i < count; i++)
					{
						ListViewItem item = afListPage.AFListView.Items[i];
						if (!item.Checked)
						{
							AFCase theCase = GetCase();
							if (theCase != null)
							{
								AFLayer layer = item.Tag as AFLayer;
								if (layer != null)
								{
									// The case is updated here directly. Rows whose Tag is not an
									// AFLayer stay unchecked.
									UpdateLayer(theCase, layer, true);
									item.Checked = true;
								}
							}
						}
					}
				}		
			}
			catch (System.Exception ex)
			{
				DisplayErrorMessage(ex);
			}
			finally
			{
				this.Cursor = Cursors.Default;
				RestoreInitializingState();
			}
		}
		private void unselectAllToolStripMenuItem_Click(object sender, EventArgs e)
		{
			if (Initializing) return;
			try
			{
				// Keep track of the SaveInitialization Flag as this method may be called at any time
				SaveInitializingState(true);

				this.Cursor = Cursors.WaitCursor;
				int count = afListPage.AFListView.Items.Count;
				if (count > 0)
				{
					for (int i = 0; i < count; i++)
					{
						ListViewItem item = afListPage.AFListView.Items[i];
						if (item.Checked)
						{
							AFCase theCase = GetCase();
							if (theCase != null)
							{
								AFLayer layer = item.Tag as AFLayer;
								if (layer != null)
								{
									// The case is updated here directly. Rows whose Tag is not an
									// AFLayer stay checked.
									UpdateLayer(theCase, layer, false);
									item.Checked = false;
								}
							}
						}
					}
				}
			}
			catch (System.Exception ex)
			{
				DisplayErrorMessage(ex);
			}
			finally
			{
				this.Cursor = Cursors.Default;
				RestoreInitializingState();
			}
		}
		protected override void OnUpdateSecurity(Control.ControlCollection controls, bool bLocked)
		{
			base.OnUpdateSecurity(controls, bLocked);
			// A security lock sets the list's read-only state directly, on top of what the base
			// does.
			afListPage.ReadOnly = bLocked || ReadOnlyState;
		}
		private void contextMenuStrip_Opening(object sender, CancelEventArgs e)
		{
			try
			{
				if (sender is ContextMenuStrip)
				{
					// Both menu items are disabled when there are no rows, or when the page is
					// read-only or security-locked.
					if ((afListPage.AFListView.Items.Count == 0) || ReadOnly || IsSecurityReadOnly)
					{
						selectAllToolStripMenuItem.Enabled = false;
						unselectAllToolStripMenuItem.Enabled = false;
					}
					else
					{
						if (allLayersChecked())
						{
							selectAllToolStripMenuItem.Enabled = false;
						}
						else
						{
							selectAllToolStripMenuItem.Enabled = true;
						}

						if (allLayersUnchecked())
						{
							unselectAllToolStripMenuItem.Enabled = false;
						}
						else
						{
							unselectAllToolStripMenuItem.Enabled = true;
						}
					}
				}
			}
			catch (System.Exception ex)
			{
				DisplayErrorMessage(ex);
			}
		}
		private bool allLayersChecked()
		{
			return allLayersCheckState(true);
		}
		private bool allLayersUnchecked()
		{
			return allLayersCheckState(false);
		}
		/// <summary>
		/// This is true for an empty list, and null items are skipped. If an exception is reported
		/// before any mismatch is found, it still returns true.
		/// </summary>
		private bool allLayersCheckState(bool isChecked)
		{
			bool retVal = true;
			try
			{
				int count = afListPage.AFListView.Items.Count;
				for (int i = 0; i < count; i++)
				{
					ListViewItem item = afListPage.AFListView.Items[i];
					if ((item != null) && (item.Checked != isChecked))
					{
						retVal = false;
						break;
					}
				}
			}
			catch (System.Exception ex)
			{
				DisplayErrorMessage(ex);
			}
			return retVal;
		}

		#endregion

		#region Component Designer generated code
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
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

		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AFCaseLayersPage));
			afListPage = new AFListPage();
			contextMenuStrip = new ContextMenuStrip(components);
			selectAllToolStripMenuItem = new ToolStripMenuItem();
			unselectAllToolStripMenuItem = new ToolStripMenuItem();
			contextMenuStrip.SuspendLayout();
			SuspendLayout();
			// 
			// afListPage
			// 
			afListPage.BackColor = Color.Transparent;
			afListPage.CheckBoxes = true;
			afListPage.ContextMenuStrip = contextMenuStrip;
			resources.ApplyResources(afListPage, "afListPage");
			afListPage.FullRowSelect = true;
			afListPage.HelpContext = ((long)(0));
			afListPage.HideSelection = false;
			afListPage.LabelEdit = true;
			afListPage.MultiSelect = false;
			afListPage.Name = "afListPage";
			afListPage.ShowItemToolTips = true;
			afListPage.UseCompatibleStateImageBehavior = false;
			afListPage.View = View.Details;
			afListPage.ItemChecked += new AFListPage.ItemCheckedEventHandler(afListPage_ItemChecked);
			// 
			// contextMenuStrip
			// 
			contextMenuStrip.Items.AddRange(new ToolStripItem[] {
            selectAllToolStripMenuItem,
            unselectAllToolStripMenuItem});
			contextMenuStrip.Name = "contextMenuStrip";
			resources.ApplyResources(contextMenuStrip, "contextMenuStrip");
			contextMenuStrip.Opening += new CancelEventHandler(contextMenuStrip_Opening);
			// 
			// selectAllToolStripMenuItem
			// 
			selectAllToolStripMenuItem.Name = "selectAllToolStripMenuItem";
			resources.ApplyResources(selectAllToolStripMenuItem, "selectAllToolStripMenuItem");
			selectAllToolStripMenuItem.Click += new EventHandler(selectAllToolStripMenuItem_Click);
			// 
			// unselectAllToolStripMenuItem
			// 
			unselectAllToolStripMenuItem.Name = "unselectAllToolStripMenuItem";
			resources.ApplyResources(unselectAllToolStripMenuItem, "unselectAllToolStripMenuItem");
			unselectAllToolStripMenuItem.Click += new EventHandler(unselectAllToolStripMenuItem_Click);
			// 
			// $this
			// 
			resources.ApplyResources(this, "$this");
			AutoScaleMode = AutoScaleMode.Font;
			Controls.Add(afListPage);
			Name = "AFCaseLayersPage";
			contextMenuStrip.ResumeLayout(false);
			ResumeLayout(false);

		}
		#endregion
	}
}
