using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Modeling;
using OSIsoft.AF.UI.Properties;

namespace OSIsoft.AF.UI
{
	/// <summary>
	/// A specialized picker that picks models.
	/// </summary>
	public class AFModelPicker : AFBasePicker
	{
		/// <summary>
		/// The current model.
		/// </summary>
		protected AFModel mAFModel;

		/// <summary>
		/// The collection of models shown by the control.
		/// </summary>
		protected AFNamedCollectionList<AFModel> mAFModels;

		// Models added to the database that still have to be placed in the list.
		private Dictionary<System.Guid, AFChangedEventArgs> mAddedModels;

		/// <summary>
		/// The AFModelPicker constructor.  Initializes the controls.  You can call this explicitly from a derived class.
		/// </summary>
		public AFModelPicker() : base()
		{
			InitializeComponent();

			UserSettings.UpdateMaximumQueryCount();
		}

		/// <summary>
		/// Identifies the targeted object's type.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Bindable(false)]
		[Browsable(false)]
		public override AFIdentity PickerIdentity
		{
			get
			{
				return AFIdentity.ModelIdentity;
			}
			set
			{
				// The identity is fixed to models, so any attempt to change it fails.
				throw new InvalidOperationException(Resources.ERR_NotValidOperationForThisControl);
			}
		}

		/// <summary>
		/// The current AFDatabase.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Bindable(false)]
		[Browsable(false)]
		public override AFDatabase AFDatabase
		{
			get
			{
				return mAFDatabase;
			}
			set
			{
				if (mAFDatabase != value)
				{
					// Unsubscribe from the old database only when it changes, and subscribe to the
					// new one only once, so its change events are not handled twice.
					RemoveObjectEvent(mAFDatabase, true);
				}

				base.AFDatabase = value;

				if (!AlreadyContainsEvent(value))
				{
					AddObjectEvent(value);
				}
			}
		}

		private void AddNewModel(AFChangedEventArgs e)
		{
			// Only model additions are queued; anything else is ignored.
			if (e == null || e.Identity != AFIdentity.ModelIdentity)
			{
				return;
			}

			lock (mLockObject)
			{
				try
				{

					if (mAddedModels == null)
					{
						mAddedModels = new Dictionary<System.Guid, AFChangedEventArgs>();
					}

					// A model ID is queued only once, so repeated add events for it schedule a
					// single post-process pass.
					if (!mAddedModels.ContainsKey(e.ID))
					{
						mAddedModels.Add(e.ID, e);
						SetPostProcessEvent();
					}
				}
				catch (System.Exception)
				{
					// Eat all exceptions
				}
			}
		}

		private void RemoveNewModel(AFModel model)
		{
			if (mAddedModels == null || model == null)
			{
				return;
			}

			lock (mLockObject)
			{
				try
				{
					if (mAddedModels.ContainsKey(model.ID))
					{
						mAddedModels.Remove(model.ID);
					}

					if (mAddedModels.Count <= 0)
					{
						// Drop the empty set so ExecutePostProcessEvent skips its work.
						mAddedModels = null;
					}
				}
				catch (System.Exception)
				{
					// Eat all exceptions
				}
			}
		}

		/// <summary>
		/// Refreshes the contents of the control. The list is refreshed only when it is active.
		/// </summary>
		public override void ExecuteRefreshAll()
		{
			// We want to preserve the selection across the refresh.
			try
			{
				// Save before GetCollection clears the list. The finally restores the selection
				// even when the refresh throws.
				SaveSelection();
				GetCollection();
				base.ExecuteRefreshAll();
			}
			finally
			{
				RestoreSelection();
			}
		}

		/// <summary>
		/// The handler to handle AF object change events.
		/// </summary>
		/// <param name="sender">The object that invoked the event.</param>
		/// <param name="e">The AF object change event argument.</param>
		protected override void object_Changed(object sender, AFChangedEventArgs e)
		{
			base.object_Changed(sender, e);

			if (sender is AFDatabase && e.Action == AFChangeAction.SubObjectAdd && e.Identity == AFIdentity.ModelIdentity)
			{
				AddNewModel(e);
			}

			if (sender is AFModel && e.Action == AFChangeAction.Delete)
			{
				// remove from additions
				AFModel model = sender as AFModel;
				// Remove the model from the pending additions as well as from the list, so the
				// deferred pass does not look it up again.
				RemoveNewModel(model);
				RemoveTheItem(model);
			}
		}

		/// <summary>
		/// Do the post change of the selection since there was one or more AF Adds
		/// </summary>
		protected override void ExecutePostProcessEvent()
		{
			base.ExecutePostProcessEvent();

			if (mAddedModels != null)
			{
				try
				{
					// Since the event "can" be raised on a separate thread,
					// we need to copy the changes then execute the changes
					// on the UI thread.
					Dictionary<System.Guid, AFChangedEventArgs> copy = null;
					lock (mLockObject)
					{
						// Swap the pending set out under the lock and work on the copy outside it.
						// Additions arriving from another thread in the meantime go into a new set
						// and schedule another pass.
						copy = new Dictionary<System.Guid, AFChangedEventArgs>(mAddedModels);
						mAddedModels = null;
					}

					if (copy != null)
					{
						IAFList mlist = Collection as IAFList;
						if (AFValid(mlist))
						{
							foreach (KeyValuePair<System.Guid, AFChangedEventArgs> pair in copy)
							{
								// An ID already in the list is skipped. FindObject may return
								// null, and that addition is then dropped.
								AFModel model = mlist[pair.Key] as AFModel;

								// we don't have it it already
								if (model == null)
								{
									model = pair.Value.FindObject(AFDatabase) as AFModel;

									// it is not already in the list.
									if (model != null)
									{
										AddTag(model);
										mlist.Add(model);
									}
								}
							}

							UpdateNoEntries();
						}
					}
				}
				catch (System.Exception)
				{
					// eat all of the exceptions
				}
			}
		}

		/// <summary>
		/// The main action to get the collection of models of the current database.
		/// </summary>
		protected override void GetCollection()
		{
			try
			{
				// interrupt all events until the list of models is displayed
				SaveInitializingState(true);

				// Clearing happens under the initializing state so it raises no events. The state
				// is restored even if clearing fails.
				AFList = null;

				if (comboBox != null)
				{
					ClearComboBox(true);
				}
			}
			finally
			{
				RestoreInitializingState();
			}

			bool issue = true;
			if (this.AFDatabase != null)
			{
				// Returns at most UserSettings.MaximumQueryCount models, sorted by name in
				// ascending order. The constructor refreshes that count.
				AFNamedCollectionList<AFModel> model = AFModel.FindModels(base.AFDatabase, null, string.Empty, AFSearchField.Name, true, AFSortField.Name, AFSortOrder.Ascending, UserSettings.MaximumQueryCount);
				if (model != null)
				{
					SetAFCollection(model);
					issue = false;
				}
			}

			// With no database, or when FindModels returns null, no collection is set, so the
			// selection change is raised here instead.
			if (issue)
			{
				IssueSelectionChange();
			}
		}

		/// <summary>
		/// Gets or sets the current AFModel.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Bindable(false)]
		[Browsable(false)]
		public AFModel AFModel
		{
			get
			{
				return AFSelection as AFModel;
			}
			set
			{
				// Keep the caller's suspend state so nested setters restore it. While suspended,
				// neither the database switch nor the AFSelection assignment raises its own
				// selection change; exactly one is raised in the finally when the model differed.
				bool suspendIndicator = SuspendSelectionChange;
				bool different = true;

				try
				{
					SuspendSelectionChange = true;
					different = mAFModel != value;
					if (different)
					{
						mAFModel = value;

						AFDatabase database = AFHelper.GetDatabase(value);
						// Switch the database first so the selection is set against the list of
						// the model's own database.
						if (database != AFDatabase)
						{
							// Update the picker so the lists are correct for the new target
							AFDatabase = database;
						}

						AFSelection = value;
					}
				}
				finally
				{
					SuspendSelectionChange = suspendIndicator;
					if (different)
					{
						OnSelectionChange(new SelectionChangeEventArgs(mAFModel));
					}
				}
			}
		}

		/// <summary>
		/// The collection of AFModels associated with the control.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Bindable(false)]
		[Browsable(false)]
		public AFNamedCollectionList<AFModel> AFModels
		{
			get
			{
				// A new list is built from the combo box items on every read. Items whose tag is
				// not a model are skipped.
				mAFModels = new AFNamedCollectionList<AFModel>();

				for (int i = 0; i < comboBox.Items.Count; ++i)
				{
					AFModel model = GetTag(comboBox.Items[i]) as AFModel;
					if (model != null)
					{
						mAFModels.Add(model);
					}
				}

				return mAFModels;
			}
		}

		/// <summary>
		/// Executes the list button behavior..
		/// </summary>
		public override void SimulateListAction()
		{
			// If there's no collection, but a possible one, go ahead and present the list so that the user can choose from the added values
			if (Collection == null && AFDatabase != null)
			{
				// Loads the list on demand when a database is set but nothing has been loaded yet.
				GetCollection();
			}

			if (Collection != null)
			{
				try
				{
					this.Cursor = Cursors.WaitCursor;

					object selection = AFSelection;
					DialogResult r = AFOperations.ShowList(this, AF.UI.Properties.Resources.TITLE_Models, Collection, ListContext, null, null, false, ReadOnly, ref selection);
					// The selection is applied only on OK, only when the control is editable, and
					// only when the result is a model.
					if (r == System.Windows.Forms.DialogResult.OK && !ReadOnly)
					{
						if (selection != null)
						{
							if (selection is AFModel)
							{
								AFSelection = selection;
								IssueSelectionCommitted();
							}
						}
					}
				}
				catch (System.Exception ex)
				{
					DisplayErrorMessage(null, ex);
				}
				finally
				{
					this.Cursor = Cursors.Default;
				}
			}
		}

		/// <summary>
		/// Executes the new button behavior.
		/// </summary>
		public override void SimulateNewAction()
		{
			try
			{
				this.Cursor = Cursors.WaitCursor;

				if (Collection != null && AFDatabase != null)
				{
					object selection = AFOperations.NewModel(this, AFDatabase.Elements, null, null, null, null, true);
					if (selection != null)
					{
						// Skip the add when the new model is already in the collection, so it is
						// not listed twice.
						if (!Collection.Contains(selection))
						{
							Collection.Add(selection);
						}

						AFSelection = selection;
						IssueSelectionCommitted();
					}

					UpdateNoEntries();
				}
			}
			catch (System.Exception ex)
			{
				DisplayErrorMessage(null, ex);
			}
			finally
			{
				this.Cursor = Cursors.Default;
			}
		}

		/// <summary>
		/// Releases the unmanaged resources used by the AFModelPicker and optionally releases the managed resources.
		/// </summary>
		/// <param name="disposing">
		/// true to release both managed and unmanaged resources; false to release only unmanaged resources.
		/// </param>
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

		#region Component Designer generated code

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AFModelPicker));
			this.SuspendLayout();
			// 
			// btnBegin
			// 
			this.toolTip.SetToolTip(this.btnBegin, resources.GetString("btnBegin.ToolTip"));
			// 
			// btnPrevious
			// 
			this.toolTip.SetToolTip(this.btnPrevious, resources.GetString("btnPrevious.ToolTip"));
			// 
			// btnList
			// 
			resources.ApplyResources(this.btnList, "btnList");
			this.toolTip.SetToolTip(this.btnList, resources.GetString("btnList.ToolTip"));
			// 
			// btnProperties
			// 
			resources.ApplyResources(this.btnProperties, "btnProperties");
			this.toolTip.SetToolTip(this.btnProperties, resources.GetString("btnProperties.ToolTip"));
			// 
			// btnNew
			// 
			resources.ApplyResources(this.btnNew, "btnNew");
			this.toolTip.SetToolTip(this.btnNew, resources.GetString("btnNew.ToolTip"));
			// 
			// btnDelete
			// 
			resources.ApplyResources(this.btnDelete, "btnDelete");
			this.toolTip.SetToolTip(this.btnDelete, resources.GetString("btnDelete.ToolTip"));
			// 
			// btnFind
			// 
			resources.ApplyResources(this.btnFind, "btnFind");
			this.toolTip.SetToolTip(this.btnFind, resources.GetString("btnFind.ToolTip"));
			// 
			// btnNext
			// 
			resources.ApplyResources(this.btnNext, "btnNext");
			this.toolTip.SetToolTip(this.btnNext, resources.GetString("btnNext.ToolTip"));
			// 
			// btnEnd
			// 
			resources.ApplyResources(this.btnEnd, "btnEnd");
			this.toolTip.SetToolTip(this.btnEnd, resources.GetString("btnEnd.ToolTip"));
			// 
			// comboBox
			// 
			resources.ApplyResources(this.comboBox, "comboBox");
			// 
			// AFModelPicker
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Name = "AFModelPicker";
			this.ResumeLayout(false);

		}
		#endregion
	}
}
