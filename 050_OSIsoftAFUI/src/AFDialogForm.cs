/*
 * Base dialog form that keeps a current PISystem and AFDatabase, restores and saves their names in
 * user registry settings under a per-form location, and reacts when the server's connection
 * changes. Setting PISystem moves the form's single ConnectChanged subscription through AddEvent,
 * and Cleanup removes it during Dispose. Connection events that arrive before the window handle
 * exists are parked in TheConnectionChangedSender and replayed from HandlePostProcessEvent; events
 * from other threads are marshalled with Invoke. Derived forms supply behaviour through empty
 * virtual hooks such as ClearList, the two-argument UpdatePISystem, SetConnected and
 * UpdateAFControls.
 */
using System;
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using System.ComponentModel;
using Microsoft.Win32;
using System.Reflection;
using OSIsoft.AF.Time;
using OSIsoft.AF.Search;
using OSIsoft.AF.Data;
using System.Security.Permissions;
using OSIsoft.AF.EventFrame;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// Holds the selected PISystem and AFDatabase behind locked properties; setting a database also
    /// switches PISystem to that database's own system, so the two stay consistent.
    /// </summary>
    public class AFDialogForm : AFFormBase
    {
        #region C++ STYLE CLASSES
        /// <summary>
        /// Value names read and written under FullRegistryLocation: the PISystem name is stored
        /// under the first and the database name under the second.
        /// </summary>
        protected const string ksPISystem = "PISystem";
        protected const string ksAFDatabase = "AFDatabase";


        #endregion C++ STYLE CLASSES

        #region PROTECTED MEMBERS
        /// <summary>
        /// Backing field of PISystem, read and written under mLockObject.
        /// </summary>
        protected PISystem mPISystem = null;
        /// <summary>
        /// The system whose ConnectChanged event this form is currently subscribed to; within this
        /// class only AddEvent and Cleanup change it.
        /// </summary>
        protected PISystem eventPISystem = null;
        /// <summary>
        /// Backing field of Database, guarded by mLockObject.
        /// </summary>
        protected AFDatabase mDatabase = null;
        #endregion PROTECTED MEMBERS

        #region dispCallBackform
        /// <summary>
        /// Specifies the component container.
        /// </summary>
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Static, so every instance of this form and of its subclasses shares one PISystems
        /// collection; OnLoad falls back to its DefaultPISystem and GetPISystemFromRegistry looks
        /// stored names up in it.
        /// </summary>
        protected static PISystems mPISystems = new PISystems();
        #endregion dispCallBackform

        #region MEMBER VARIABLES
        /// <summary>
        /// Sender of a connection change that arrived before the window handle existed; a non-null
        /// value means a replay is pending.
        /// </summary>
        object mTheConnectionChangedSender;
        // Registry location.
        private string mRegistryLocation = "Default";
        #endregion MEMBER VARIABLES

        #region CONSTRUCTION, DESTRUCTION
        public AFDialogForm()
        {
            // Required for Windows Form Designer support
            InitializeComponent();
        }
        /// <summary>
        /// Turns off commit-on-Enter for the form; any exception from SetCommitOnEnterKey is
        /// swallowed so loading continues.
        /// </summary>
        protected virtual void ClearCommitOnEnterFlag()
        {
            try
            {
                SetCommitOnEnterKey(false);
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// A PISystem assigned before the form loads is kept; otherwise the shared collection's
        /// default is used, and the PISystem setter then subscribes the form to that system's
        /// connection events.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
			base.OnLoad(e);
            ClearCommitOnEnterFlag();
            if (PISystem == null && mPISystems != null)
            {
                PISystem = mPISystems.DefaultPISystem;
            }
        }
        /// <summary>
        /// Releases all resources.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // Only on explicit disposal: Cleanup unhooks the ConnectChanged handler, so the
            // PISystem stops referencing this form and no further events reach it.
            if (disposing)
            {
                Cleanup();
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Moves the one ConnectChanged subscription to newPISystem, unsubscribing from the old
        /// system first so handlers never pile up; passing the current system again does nothing,
        /// and passing null only detaches.
        /// </summary>
        protected virtual void AddEvent(PISystem newPISystem)
        {
            #region dispCallBackform
            if (eventPISystem != newPISystem)
            {
                if (eventPISystem != null)
                {
                    eventPISystem.ConnectChanged -= connectionChangedEvent;
                }
                eventPISystem = newPISystem;
                if (eventPISystem != null)
                {
                    eventPISystem.ConnectChanged += connectionChangedEvent;
                }
            }
            #endregion
        }
        /// <summary>
        /// Invoke on the concerned thread, via the delegate
        /// </summary>
        /// <param name="textBox"></param>
        /// <param name="text"></param>
        protected virtual void UpdateTextBoxInvoke(TextBox textBox, string text)
        {
            // A disposed form is skipped silently.
            if (IsDisposed)
            {
                return;
            }
            try
            {
                // On a worker thread the method re-enters itself on the UI thread through Invoke,
                // which blocks until the text is set. On the UI thread a null text box is ignored
                // and null text becomes an empty string. All exceptions are swallowed.
                if (InvokeRequired)
                {
                    UpdateTextBoxDelegate textBoxDelegate = new UpdateTextBoxDelegate(UpdateTextBoxInvoke);
                    Invoke(textBoxDelegate, new object[] { textBox, text });
                }
                else if (textBox != null)
                {
                    if (text == null)
                    {
                        text = string.Empty;
                    }
                    textBox.Text = text;
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Replays a connection change that was queued while the form had no handle. The field is
        /// cleared before the call, so a change queued again during the handler stays pending
        /// instead of being wiped afterwards.
        /// </summary>
        protected override void HandlePostProcessEvent()
        {
            base.HandlePostProcessEvent();
            if (TheConnectionChangedSender != null)
            {
                object sender = TheConnectionChangedSender;
                TheConnectionChangedSender = null;
                connectionChanged(sender, EventArgs.Empty);
            }
        }
        protected object TheConnectionChangedSender
        {
            get
            {
                return mTheConnectionChangedSender;
            }
            // Setting a non-null sender asks the base class for a post-process event, which later
            // runs HandlePostProcessEvent; setting null only clears the field.
            set
            {
                mTheConnectionChangedSender = value;
                if (value != null)
                {
                    SetPostProcessEvent();
                }
            }
        }
        /// <summary>
        /// Handler attached by AddEvent; the PISystem may raise it on any thread.
        /// </summary>
        private void connectionChangedEvent(object sender, EventArgs e)
        {
            if (IsDisposed)
            {
                return;
            }
            try
            {
                // Without a handle Invoke cannot marshal the call, so the sender is stored and
                // handled later. Only the latest sender is kept, so several changes before the
                // handle exists collapse into one replay.
                if (!IsHandleCreated)
                {
                    TheConnectionChangedSender = sender;
                    return;
                }
                // Re-enters this handler on the UI thread and waits for it to finish.
                if (this.InvokeRequired)
                {
                    ConnectionChangedDelegate connectionDelegate = connectionChangedEvent;
                    Invoke(connectionDelegate, sender, e);
                }
                else
                {
                    connectionChanged(sender, e);
                }
            }
            catch
            {
            }
        }
        private delegate void ConnectionChangedDelegate(object sender, EventArgs e);
        /// <summary>
        /// Runs on the UI thread. It clears lists and refreshes controls through the derived hooks,
        /// passing the sender as the new system (null if the sender is not a PISystem), then
        /// reloads the stored database. Exceptions are swallowed.
        /// </summary>
        protected virtual void connectionChanged(object sender, EventArgs e)
        {
            #region dispCallBackform
            try
            {
                if (IsDisposed)
                {
                    return;
                }
                // Held for the whole refresh and restored in the finally block.
                SaveInitializingState(true);
				ClearList(sender as PISystem);
                UpdatePISystem(sender as PISystem, true);
                SetConnected();
                // Restores the stored database once the server is connected. An already chosen
                // database is kept, also when the server disconnects.
                if (Database == null)
                {
                    // GetAFDatabaseFromRegistry returns null while the system is not connected, so
                    // after a disconnect this leaves Database null.
                    Database = GetAFDatabaseFromRegistry();
                }
                return;
            }
            catch
            {
                return;
            }
            finally
            {
                RestoreInitializingState();
            }
            #endregion
        }
        #endregion CONSTRUCTION, DESTRUCTION

        #region FUNCTIONS
        /// <summary>
        /// Detaches the connection handler and forgets the subscribed system; a second call does
        /// nothing because eventPISystem is then null.
        /// </summary>
        protected virtual void Cleanup()
        {
            if (eventPISystem != null)
            {
                eventPISystem.ConnectChanged -= connectionChangedEvent;
                eventPISystem = null;
            }
        }
        /// <param name="afSystem"></param>
        /// <param name="bForceUpdate"></param>
        /// <param name="afSystemPicker"></param>
        /// <param name="afDatabasePicker"></param>
        protected virtual void UpdatePISystem(PISystem afSystem, bool bForceUpdate, PISystemPicker afSystemPicker, AFDatabasePicker afDatabasePicker)
        {
            #region dispCallBackform
            // Helper for derived forms that have a system picker and a database picker; a null
            // afSystem skips everything except SetConnected.
            if (afSystem != null)
            {
                try
                {
                    SaveInitializingState(true);
                    // If the system picker shows a system other than the form's, the form follows
                    // afSystem and the database picker is pointed at it. With no system picker the
                    // database picker always follows; otherwise it follows only when bForceUpdate
                    // is set.
                    if (afSystemPicker != null && afSystemPicker.PISystem != PISystem)
                    {
                        PISystem = afSystem;
                        if (afDatabasePicker != null)
                        {
                            afDatabasePicker.PISystem = afSystem;
                        }
                    }
                    else if (afSystemPicker == null && afDatabasePicker != null)
                    {
                        afDatabasePicker.PISystem = afSystem;
                    }
                    else if (bForceUpdate && afDatabasePicker != null)
                    {
                        afDatabasePicker.PISystem = afSystem;
                    }
                    // Database handling happens only while connected. An empty database picker
                    // gets the server's default database, and Database is taken from the picker
                    // only when it differs: for example, form on DB1 and picker on DB2 sets
                    // Database to DB2. With no database picker, Database is left alone.
                    if (AFHelper.Connected(PISystem))
                    {
                        bool bUpdateDatabase = true;
                        if (afDatabasePicker != null)
                        {
                            if (afDatabasePicker.AFDatabase == null)
                            {
                                afDatabasePicker.AFDatabase = PISystem.Databases.DefaultDatabase;
                            }
                            bUpdateDatabase = !object.Equals(Database, afDatabasePicker.AFDatabase);
                        }
                        if (bUpdateDatabase && afDatabasePicker != null)
                        {
                            Database = afDatabasePicker.AFDatabase;
                        }
                    }
                }
                finally
                {
                    RestoreInitializingState();
                }
            }
            // Called even when afSystem is null, so derived forms can refresh their connection
            // state.
            SetConnected();
            #endregion
        }
        /// <param name="afSystem"></param>
        /// <param name="bForceUpdate"></param>
        protected virtual void UpdatePISystem(PISystem afSystem, bool bForceUpdate)
        {
        }
        /// <param name="afSystem"></param>
        protected virtual void ClearList(PISystem afSystem)
        {
        }
        /// <param name="control"></param>
        protected virtual void RestoreRegistrySettings(AFBasePicker control)
        {
            // Restores state only when the form has no system yet: first the stored system name,
            // then the stored database name, which GetAFDatabaseFromRegistry resolves only if that
            // system is connected.
            if (PISystem == null)
            {
                PISystem = GetPISystemFromRegistry();
                Database = GetAFDatabaseFromRegistry();
            }
            if (control != null)
            {
                // A known system is pushed into the picker by name, unless the picker already
                // selects it, and the form subscribes to its connection events. Otherwise the form
                // adopts whatever system the picker holds, and if that is also null the picker's
                // selection is cleared.
                if (PISystem != null)
                {
                    if (!PISystem.Equals(control.AFSelection))
                    {
                        control.Selection = PISystem.Name;
                    }
                    AddEvent(PISystem);
                }
                else
                {
                    PISystem = control.PISystem;
                }
                if (PISystem == null)
                {
                    control.Selection = string.Empty;
                }
            }
        }
        /// <returns></returns>
        protected virtual PISystem GetPISystemFromRegistry()
        {
            // An already chosen PISystem takes precedence over the stored setting; an empty or
            // missing setting yields null. The name is looked up in the shared mPISystems
            // collection.
            if (mPISystems == null)
            {
                return null;
            }
            if (PISystem != null)
            {
                return PISystem;
            }
            string stringSetting = UserSettings.GetRegistryString(FullRegistryLocation, ksPISystem, string.Empty);
            if (!AFFormBase.Empty(stringSetting))
            {
                return mPISystems[stringSetting];
            }
            return null;
        }
        /// <returns></returns>
        protected virtual AFDatabase GetAFDatabaseFromRegistry()
        {
            #region dispCallBackform
            // Requires a connected system. An existing Database is returned unchanged, so the
            // registry is read only when no database has been chosen.
            if (PISystem == null || PISystem.Databases == null ||
                !PISystem.ConnectionInfo.IsConnected)
            {
                return null;
            }
            if (Database != null)
            {
                return Database;
            }
            string stringSetting = UserSettings.GetRegistryString(FullRegistryLocation, ksAFDatabase, string.Empty);
            if (!AFFormBase.Empty(stringSetting))
            {
				// Looks the stored name up in the current system's Databases.
				return PISystem.Databases[stringSetting];
            }
            return null;
            #endregion
        }
        protected virtual void SavePISystemToRegistry()
        {
            // Writes the name only when a system is set, so with PISystem null an earlier saved
            // value stays.
            if (PISystem != null)
            {
                UserSettings.SaveRegistryString(FullRegistryLocation, ksPISystem, PISystem.Name);
            }
        }
        protected virtual void SaveAFDatabaseToRegistry()
        {
            // Likewise, nothing is written while Database is null.
            if (Database != null)
            {
                UserSettings.SaveRegistryString(FullRegistryLocation, ksAFDatabase, Database.Name);
            }
        }
        /// <param name="combo"></param>
        /// <param name="findStr"></param>
        protected virtual void SelectIndex(ComboBox combo, string findStr)
        {
            // Takes the same lock as the properties. Selects the item whose text matches findStr
            // exactly (FindStringExact ignores case) and falls back to the first item when there
            // is no match.
            lock (mLockObject)
            {
                int index = combo.FindStringExact(findStr);
                if (0 <= index)
                {
                    combo.SelectedIndex = index;
                    return;
                }
                combo.SelectedIndex = 0;
            }
        }
        protected virtual void SetConnected()
        {
        }
        protected virtual void UpdateAFControls()
        {
        }
        internal delegate string GetComboSelectionCallback();
        internal delegate int GetMaxQueryCountCallback();
        internal delegate void SetDatabaseCallback(AFDatabase database);
        protected virtual void UpdateDialog()
        {
        }
        private delegate void UpdateTextBoxDelegate(TextBox textBox, string text);
        #endregion FUNCTIONS

        #region INITIALIZE / CLEANUP
        /// <param name="viewControl"></param>
        protected void ClearSelections(AFViewControl viewControl)
        {
            // From another thread the call is queued with BeginInvoke and returns at once. On the
            // UI thread highlighted rows are cleared only if the control already has a handle.
            // Exceptions are swallowed.
            if (IsDisposed || viewControl == null)
            {
                return;
            }
            try
            {
                if (InvokeRequired)
                {
                    BeginInvoke((MethodInvoker)delegate() { ClearSelections(viewControl); });
                }
                else if (viewControl.IsHandleCreated)
                {
                    viewControl.ClearAllHighlightedRows();
                }
            }
            catch (Exception)
            {
            }
        }
        /// <param name="listView"></param>
        protected void ClearSelections(AFListView listView)
        {
            // Same pattern as the AFViewControl overload, applied to a list view.
            if (IsDisposed || listView == null)
            {
                return;
            }
            try
            {
                if (InvokeRequired)
                {
                    BeginInvoke((MethodInvoker)delegate() { ClearSelections(listView); });
                }
                else if (listView.IsHandleCreated)
                {
                    listView.ClearAllHighlightedRows();
                }
            }
            catch (Exception)
            {
            }
        }
        public virtual void SaveSearchCriteria()
        {
        }
        public virtual void CollectSearchCriteria()
        {
        }
        #endregion INITIALIZE / CLEANUP
        #region PROPERTIES
        [DefaultValue("Default")]
        [Bindable(false)]
        [Browsable(true), Description("Criteria string to store form's last state. If unchanged then all instances of the form share the same location.")]
        [Category("AF")]
        public virtual string RegistryLocation
        {
            get
            {
                return mRegistryLocation;
            }
            set
            {
                mRegistryLocation = value;
            }
        }
        [Bindable(false)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual AFDatabase Database
        {
            get
            {
                lock (mLockObject)
                {
                    return mDatabase;
                }
            }
            set
            {
                // Assigning a database first switches PISystem to that database's system if it
                // differs, swallowing any error from the switch; assigning null keeps the current
                // PISystem. The field is then written under the lock.
                try
                {
                    SaveInitializingState(true);
                    if (value != null)
                    {
                        try
                        {
                            if (PISystem != value.PISystem)
                            {
                                PISystem = value.PISystem;
                            }
                        }
                        catch
                        {
                        }
                    }
                    lock (mLockObject)
                    {
                        mDatabase = value;
                    }
                }
                finally
                {
                    RestoreInitializingState();
                }
            }
        }
        [Bindable(false)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual PISystem PISystem
        {
            get
            {
                lock (mLockObject)
                {
                    return mPISystem;
                }
            }
            set
            {
                // The whole assignment runs under mLockObject. A changed value moves the event
                // subscription through AddEvent, while UpdateAFControls and SetConnected run on
                // every assignment, even when the value is unchanged.
                lock (mLockObject)
                {
                    try
                    {
                        SaveInitializingState(true);
                        if (mPISystem != value)
                        {
                            if (value == null)
                            {
                                mPISystem = null;
                            }
                            else
                            {
                                mPISystem = value;
                            }
                            AddEvent(mPISystem);
                        }
                        UpdateAFControls();
                        SetConnected();
                    }
                    finally
                    {
                        RestoreInitializingState();
                    }
                }
            }
        }
        #endregion PROPERTIES

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AFDialogForm));
            this.SuspendLayout();
            // 
            // AFDialogForm
            // 
            resources.ApplyResources(this, "$this");
            this.Name = "AFDialogForm";
            this.ShowIcon = false;
            this.ResumeLayout(false);

        }

        #endregion Windows Form Designer generated code
    }
}
