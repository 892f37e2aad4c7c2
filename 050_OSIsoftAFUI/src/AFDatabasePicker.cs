using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF;
using OSIsoft.AF.UI.Properties;
using OSIsoft.AF.Time;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// The AFDatabasePicker user control provides for the user to search for and select AF Databases objects, 
    /// changed events and notifies the parent form when the object has been changed.
    /// </summary>
    [ToolboxBitmap(typeof(AFDatabasePicker), "AFDatabasePicker.AFDatabasePicker.ico"), DefaultEvent("SelectionChange")]
    public class AFDatabasePicker : AFBasePicker
    {
        #region Fields

        /// <summary>
        /// List of AF controls dependent on this picker.  For example a AFAttributePicker to show attributes within a specified database.
        /// </summary>
        protected List<AFBasePicker> mDependentControls;
        #endregion  Fields

        #region Construction

        /// <summary>
        /// Constructor for AFDatabasePicker.  AFDatabasePicker has two states after a valid PISystem object has been set:
        /// 1. ShowConfigurationDatabase property is set to AdminOnly and user has admin role, user browses the list and can select any database including PISystem directory.
        /// 2. ShowConfigurationDatabase property is not set to AdminOnly, or user doesn't have admin role. 
        ///     User can only browse the list and select user databases, i.e. no PISystem directory and PI_Points databases shown in the list.
        /// </summary>
        public AFDatabasePicker()
        {
            InitializeComponent();
            UserSettings.UpdateMaximumQueryCount();
        }

        /// <summary>
        /// Duplicates are ignored, so a picker linked twice is still updated only once per change.
        /// </summary>
        internal void AddDependentControl(AFBasePicker picker)
        {
            if (mDependentControls == null)
                mDependentControls = new List<AFBasePicker>();

            if (!mDependentControls.Contains(picker))
                mDependentControls.Add(picker);
        }

        /// <summary>
        /// Safe to call when nothing was ever added; an unknown picker is ignored.
        /// </summary>
        internal void RemoveDependentControl(AFBasePicker picker)
        {
            if (mDependentControls == null)
                return;

            if (mDependentControls.Contains(picker))
                mDependentControls.Remove(picker);
        }

        /// <summary>
        /// Updates the dependent picker controls with the new AF Database
        /// </summary>
        protected void UpdateDependentControls()
        {
            if (mDependentControls != null && mDependentControls.Count > 0)
            {
                foreach (AFBasePicker picker in mDependentControls)
                {
                    // Disposed pickers stay in the list but are skipped, so a closed form's picker
                    // is not assigned to.
                    if (picker != null && !picker.IsDisposed)
                        picker.AFDatabase = AFDatabase;
                }
            }
        }

        #endregion Construction

        #region Picker Properties

        /// <summary>
        /// Raises the SelectionChange event.
        /// </summary>
        protected override void IssueSelectionChange()
        {
            base.IssueSelectionChange();
            // Runs after the base event, so handlers see the new selection before linked pickers
            // are switched to it.
            UpdateDependentControls();
        }

        #endregion  Picker Properties

        #region AFSelection and Properties

        /// <summary>
        /// AFDatabase Selection Object
        /// </summary>
        [Bindable(false), Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override AFIdentity PickerIdentity
        {
            get
            {
                return AFIdentity.Database;
            }

            set
            {
                throw new InvalidOperationException(Resources.ERR_NotValidOperationForThisControl);
            }
        }

        /// <summary>
        /// Not valid operation for this control.
        /// </summary>
        /// <exception cref="System.InvalidOperationException">throws an InvalidOperationException</exception>
        [Bindable(false), Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override AFDatabasePicker DatabasePicker
        {
            get
            {
                return null;
            }

            set
            {
                throw new InvalidOperationException(Resources.ERR_NotValidOperationForThisControl);
            }
        }

        /// <summary>
        /// Gets or sets the PISystem whose databases are listed by this control.
        /// </summary>
        /// <value>The PISystem.</value>
        [Bindable(false), Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override PISystem PISystem
        {
            get
            {
                return base.PISystem;
            }
            set
            {
                bool suspendChange = SuspendSelectionChange;
                bool issueEvents = true;
                try
                {
                    // Events are suppressed while the system and list change, and one
                    // SelectionChange is raised in finally instead.
                    SuspendSelectionChange = true;

                    // The same PISystem still counts as a change when its connection state no
                    // longer matches the listed databases, such as after a reconnect or a
                    // disconnect.
                    issueEvents = base.PISystem != value;
                    if (!issueEvents)
                    {
                        if (value != null && value.ConnectionInfo.IsConnected)
                            issueEvents = !object.Equals(value.Databases, AFList);
                        else
                            issueEvents = value != null && !value.ConnectionInfo.IsConnected && AFValid(AFList);
                    }

                    if (issueEvents)
                    {
                        base.PISystem = value;

                        // A database from a different system is dropped so the selection never
                        // points outside the current PISystem.
                        if (AFDatabase != null && AFDatabase.PISystem != value)
                            mAFDatabase = null;

                        HandleConnectChange();
                    }
                }
                catch (Exception)
                {

                }
                finally
                {
                    // Restored before raising the event, so an outer caller that was already
                    // suspended keeps its suspension.
                    SuspendSelectionChange = suspendChange;
                    if (issueEvents)
                        OnSelectionChange(new SelectionChangeEventArgs(AFDatabase));

                    UpdateNoEntries();
                }
            }
        }

        /// <summary>
        /// Handles the event to call function to create a new instance of the AFDatabaseCollection.
        /// </summary>
        protected void HandleConnectChange()
        {
            // A null or invalid PISystem counts as disconnected and clears the list.
            bool isconnected = AFValid(PISystem) && PISystem.ConnectionInfo.IsConnected;
            if (isconnected && PISystem.Databases != null)
            {
                try
                {
                    //if a default is only the default
                    //set it so that the rebuild combo widget will use the object.
                    InitialSelection = PISystem.Databases.DefaultDatabase;
                }
                catch (Exception)
                {
                }
            }
            else //not connected, clear the list
            {
                AFList = null;
            }

            if (isconnected)
            {
                SetAFCollection(PISystem.Databases);
            }
            else
            {
                ResetComboBox();
            }
        }

        /// <summary>
        /// Handles the AFServer connection events for the control.
        /// </summary>
        /// <param name="sender">The origination of the event.</param>
        protected override void HandleObjectConnectEvents(object sender)
        {
            base.HandleObjectConnectEvents(sender);

            HandleConnectChange();
        }

        /// <summary>
        /// Gets or sets the selected AF Database object of the control.
        /// </summary>
        /// <value>The AF Database.</value>
        [Bindable(false), Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override AFDatabase AFDatabase
        {
            get
            {
                return AFSelection as AFDatabase;
            }
            set
            {
                bool suspendChange = SuspendSelectionChange;
                bool issueEvents = true;
                try
                {
                    SuspendSelectionChange = true;

                    // Setting the same database raises no event and leaves the selection
                    // untouched.
                    issueEvents = AFDatabase != value;
                    if (issueEvents)
                    {
                        // The base value is set before AFSelection so both agree when the event
                        // fires in finally.
                        base.AFDatabase = value;
                        AFSelection = value;
                    }
                }
                finally
                {
                    SuspendSelectionChange = suspendChange;
                    if (issueEvents)
                        OnSelectionChange(new SelectionChangeEventArgs(AFDatabase));

                    UpdateNoEntries();
                }
            }
        }
        #endregion AFSelection and Properties

        #region Database Properties

        /// <summary>
        /// Gets the AF Databases in the combobox.
        /// </summary>
        [Bindable(false), Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public AFNamedCollectionList<AFDatabase> AFDatabases
        {
            get
            {
                // A new list is built on every read from the combo box items, so later changes to
                // the box are not reflected in an earlier result.
                mAFDatabases = new AFNamedCollectionList<AFDatabase>();

                for (int i = 0; i < comboBox.Items.Count; i++)
                {
                    //Dynamic fields may be present, skip them using a cast
                    AFDatabase db = GetTag(comboBox.Items[i]) as AFDatabase;
                    if (db != null)
                    {
                        mAFDatabases.Add(db);
                    }
                }
                return mAFDatabases;
            }
        }
        #endregion  Database Properties

        #region Forwarded Events and Properties

        /// <summary>
        /// protected AFDatabase collection for purpose of passing AF Database collection setting to dialog
        /// </summary>
        protected AFNamedCollectionList<AFDatabase> mAFDatabases = new AFNamedCollectionList<AFDatabase>();

        private ShowConfigurationDatabase mShowConfigurationDatabase;
        /// <summary>
        /// Get or set the hiding property of PISystem Directory
        /// </summary>
        [Bindable(true), Browsable(true)]
        [Category("AF")]
        [DefaultValue(ShowConfigurationDatabase.AdminOnly)]
        public ShowConfigurationDatabase ShowConfigurationDatabase
        {
            get
            {
                return mShowConfigurationDatabase;
            }

            set
            {
                // The combo box is rebuilt only when the value actually changes and a valid list
                // is loaded, since IsValid filters on this setting.
                if (mShowConfigurationDatabase != value)
                {
                    mShowConfigurationDatabase = value;
                    // Only rebuild if PISystem picker is valid.
                    if (AFValid(AFList))
                        RebuildComboBox(true);
                }
            }
        }

        private bool mEnablePISystem = false;

        /// <summary>
        /// Get or set the property of displaying/selection a PISystem object in the picker
        /// </summary>
        [Bindable(true), Browsable(true)]
        [Category("AF")]
        [DefaultValue(false)]
        public bool EnablePISystem
        {
            get
            {
                return mEnablePISystem;
            }

            set
            {
                mEnablePISystem = value;
            }
        }

        #endregion Forwarded Events and Properties

        #region Control Overrides

        /// <summary>
        /// Initializes the AF Database Picker controls
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AFDatabasePicker));
            this.SuspendLayout();
            // 
            // toolTip
            // 
            this.toolTip.SetToolTip(this.btnBegin, resources.GetString("btnBegin.ToolTip"));
            this.toolTip.SetToolTip(this.btnPrevious, resources.GetString("btnPrevious.ToolTip"));
            resources.ApplyResources(this.btnList, "btnList");
            this.toolTip.SetToolTip(this.btnList, resources.GetString("btnList.ToolTip"));
            resources.ApplyResources(this.btnProperties, "btnProperties");
            this.toolTip.SetToolTip(this.btnProperties, resources.GetString("btnProperties.ToolTip"));
            resources.ApplyResources(this.btnNew, "btnNew");
            this.toolTip.SetToolTip(this.btnNew, resources.GetString("btnNew.ToolTip"));
            resources.ApplyResources(this.btnDelete, "btnDelete");
            this.toolTip.SetToolTip(this.btnDelete, resources.GetString("btnDelete.ToolTip"));
            resources.ApplyResources(this.btnFind, "btnFind");
            this.toolTip.SetToolTip(this.btnFind, resources.GetString("btnFind.ToolTip"));
            resources.ApplyResources(this.btnNext, "btnNext");
            this.toolTip.SetToolTip(this.btnNext, resources.GetString("btnNext.ToolTip"));
            resources.ApplyResources(this.btnEnd, "btnEnd");
            this.toolTip.SetToolTip(this.btnEnd, resources.GetString("btnEnd.ToolTip"));
            // 
            // comboBox
            // 
            resources.ApplyResources(this.comboBox, "comboBox");
            // 
            // AFDatabasePicker
            // 
            resources.ApplyResources(this, "$this");
            this.Name = "AFDatabasePicker";
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Checks the object to see if it should be displayed in the combo widget.  An example, block closed objects.
        /// </summary>
        /// <param name="inObj">The inObj.</param>
        /// <returns><c>true</c> if this instance is valid the specified inObj; otherwise, <c>false</c>.</returns>
        protected override bool IsValid(object inObj)
        {
            // override the base class implementation, so the user cannot select a configuration/pisystemdir db unless he has an admin role
            AFDatabase db = inObj as AFDatabase;
            // Only databases are filtered here; other items, such as dynamic entries, go straight
            // to the base check.
            if (db != null)
            {
                // note that if PISystem directory db is deleted from AFDatabases collection,
                // the db instance will be invalid but not null, we need AFValid() to exclude it
                if (!AFValid(db)
                    || (
                        (AFHelper.IsConfigurationDatabase(db)
                            || AFHelper.IsPISystemDirectoryDatabase(db))
                        && (ShowConfigurationDatabase == ShowConfigurationDatabase.Hide
                            || (ShowConfigurationDatabase == ShowConfigurationDatabase.AdminOnly && !db.Security.HasAdmin && !db.PISystem.Security.HasAdmin)))
                    )
                    return false;
            }
            return base.IsValid(inObj);
        }

        /// <summary>
        /// This method emulates the list button being pressed.
        /// To force to show DatabaseSearchDialog, pass EnablePISystem property value.
        /// This method will be invoked after CommitSelection.
        /// </summary>
        public override void SimulateListAction()
        {
            // use our own search window
            if (Collection != null
                || EnablePISystem)
            {
                DatabaseSearchDialog dlgSearch = null;
                try
                {
                    // Cursors.WaitCursor is changed back to the default in finally
                    Cursor = Cursors.WaitCursor;

                    //if the database isn't connected, use the PISystem.
                    if ((!EnablePISystem) && AFDatabase == null && PISystem == null)
                        return;

                    dlgSearch = new DatabaseSearchDialog();
                    dlgSearch.MultiSelect = false;
                    dlgSearch.ReadOnly = ReadOnly;
                    dlgSearch.ShowConfigurationDatabase = ShowConfigurationDatabase;
                    dlgSearch.EnablePISystem = mEnablePISystem;

                    // An existing database is passed in preference to the system so the dialog
                    // opens on the current selection.
                    if (AFDatabase != null)
                        dlgSearch.Database = AFDatabase;
                    else
                        dlgSearch.PISystem = PISystem;

                    if (dlgSearch.ShowDialog(this) == DialogResult.OK)
                    {
                        // In read-only mode the dialog can be browsed but its result is discarded.
                        if (!ReadOnly)
                        {
                            // Systems are compared by UniqueID, and the list is reloaded only when
                            // the chosen database lives on another server.
                            if (PISystem == null || dlgSearch.PISystem.UniqueID != PISystem.UniqueID)
                            {
                                PISystem = dlgSearch.PISystem;
                                SetAFCollection(PISystem.Databases);
                            }

                            // The selection is set after the collection is reloaded, so the chosen
                            // database is present in the rebuilt list.
                            AFSelection = dlgSearch.Database;
                            IssueSelectionCommitted();
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Setting the error to displayed for this exception.
                    DisplayErrorMessage(null, ex);
                }
                finally
                {
                    //Restore the cursor
                    if (dlgSearch != null)
                        dlgSearch.Dispose();

                    Cursor = Cursors.Default;
                }
            }
        }
        #endregion Control Overrides
    }
}
