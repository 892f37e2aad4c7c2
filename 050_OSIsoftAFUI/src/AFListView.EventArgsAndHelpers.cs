using System;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.PI;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using OSIsoft.AF.Time;
using OSIsoft.AF.Search;
using OSIsoft.AF.Data;
using OSIsoft.AF.UI.Properties;
using OSIsoft.AF.EventFrame;
using System.Threading;
using System.ComponentModel;
using System.Net.NetworkInformation;
using OSIsoft.AF.Diagnostics;

namespace OSIsoft.AF.UI
{
    public partial class AFListView : ListView, IAFControlSecurity
    {
        #region EndEditing

        public void EndEditing(bool acceptChanges)
        {
            // Nothing is being edited, so there is nothing to commit or cancel; this makes extra
            // calls harmless.
            if (_editingControl == null)
            {
                return;
            }
            // When hitting <enter> whilst editing and then editing element, without clicking
            // elsewhere in the UI after arriving back here from that this.Focus(), we can get a 
            // second pass here which results in ensureValidValue's msg box being displayed twice.
            // So add this guard.
            if (mbCurrentlyEnding)
            {
                return;
            }
            mbCurrentlyEnding = true;
            try
            {
                // Text is the editor's current value; Canceled is true when the caller is discarding
                // the edit. Accept starts as true, so with no ValidEdit subscriber every accepted edit
                // goes through.
                ValidEditEventArgs args = new ValidEditEventArgs(_editingControl.Text, true, false == acceptChanges);
                if (this.ValidEdit != null)
                {
                    this.ValidEdit(this, args);
                }
                if (acceptChanges)
                {
                    // A handler rejected the value: keep the editor open and focused so the user
                    // can correct it. The finally block still clears mbCurrentlyEnding, so a later
                    // call can try again.
                    if (!args.Accept)
                    {
                        if (!_editingControl.ContainsFocus)
                        {
                            _editingControl.Focus();
                        }
                        return;
                    }
                    // SubitemChanged is raised only when the text really differs, so committing an
                    // unchanged value raises no change notice.
                    if (this._editItem.SubItems[this._editSubItem].Text != _editingControl.Text)
                    {
                        this._editItem.SubItems[this._editSubItem].Text = _editingControl.Text;
                        if (this.SubitemChanged != null)
                        {
                            SubitemChanged(this, new SubitemClickEventArgs(this._editItem, this._editSubItem));
                        }
                    }
                }
                else
                {
                    // Discarding the edit restores the editor text from the stored subitem text
                    // before the editor is hidden.
                    _editingControl.Text = this._editItem.SubItems[this._editSubItem].Text;
                }
                // Teardown runs only after a commit or a cancel; the rejected path above returns
                // early and leaves the editor, item and subitem index in place.
                ArmEvents(false);
                _editingControl.Visible = false;
                _editingControl = null;
                this._editItem = null;
                // -1 marks "no subitem being edited", the same value SubitemClickEventArgs starts
                // with.
                this._editSubItem = -1;
            }
            finally
            {
                // The guard is cleared on every path, including the early return and exceptions
                // from handlers, so a failed pass can't block later edits.
                mbCurrentlyEnding = false;
            }
        }

        #endregion

        #region Event classes
        public class ClipboardEventArgs : EventArgs
        {
            private bool mHandled;
            private bool mIsCopyOperation;

            public ClipboardEventArgs(bool isCopyOperation)
            {
                IsCopyOperation = isCopyOperation;
            }

            public bool Handled
            {
                get { return mHandled; }
                set { mHandled = value; }
            }

            public bool IsCopyOperation
            {
                get { return mIsCopyOperation; }
                set { mIsCopyOperation = value; }
            }
        }

        internal class StatusArgs : EventArgs
        {
            public string StatusToShow { get; set; }
            public bool Complete { get; set; }
        }
        #endregion

        #region Delegates
        private delegate bool AddEventFrameToListDelegate(AFEventFrame eventFrame, bool resultOfSDKEvent);
        private delegate void AddTheItemDelegate(object obj);
        private delegate bool AddTransferToListDelegate(AFTransfer transfer, bool resultOfSDKEvent);

        /// <summary>
        /// Packs the worker's index into one object so it can be passed as the BackgroundWorker
        /// argument.
        /// </summary>
        private struct BackgroundWorkerArgument
        {
            public int BackgroundWorkerIndex;
        }

        private delegate void ChangeTheItemDelegate(object obj);
        private delegate void ChangedDelegate(object sender, AFChangedEventArgs e);
        private delegate ListViewItem FindTagDelegate(object inObj);
        private delegate void InvalidateAllDelegate();
        public delegate void LoadCompletedHandler(object sender, EventArgs e);
        private delegate void RefreshItemsDelegate(object obj);
        private delegate void RemoveTheItemDelegate(object obj);
        private delegate void RenameTheItemDelegate(object obj);
        /// <summary>
        /// Used to marshal a health result from a worker thread back to the UI thread before the
        /// item is touched.
        /// </summary>
        private delegate void doUpdatePairDelegate(ItemPIServerPair pair, string health);
        #endregion
    }

    #region Misc classes
    /// <summary>
    /// Holds a tag plus display state for an item shown disabled. It starts read-only with an
    /// unchecked disabled check box unless the three-argument constructor sets otherwise.
    /// </summary>
    public class AFDisabledListViewItem
    {
        protected object mTag = null;
        protected bool mReadOnly = true;
        protected CheckBoxState mCheckBoxState = CheckBoxState.UncheckedDisabled;

        public AFDisabledListViewItem() { }
        public AFDisabledListViewItem(object tag)
        {
            this.Tag = tag;
        }
        public AFDisabledListViewItem(object tag, bool readOnly, CheckBoxState checkBoxState)
        {
            this.Tag = tag;
            this.ReadOnly = readOnly;
            this.mCheckBoxState = checkBoxState;
        }

        public object Tag
        {
            get { return (this.mTag); }
            set { this.mTag = value; }
        }


        public bool ReadOnly
        {
            get { return (this.mReadOnly); }
            set { this.mReadOnly = value; }
        }

        public CheckBoxState CheckBoxState
        {
            get { return (this.mCheckBoxState); }
            set { this.mCheckBoxState = value; }
        }
    }

    public class SubitemClickEventArgs : EventArgs
    {
        private ListViewItem _item;
        private int _subitemIndex = -1;

        public SubitemClickEventArgs(ListViewItem item, int subitem)
        {
            _subitemIndex = subitem;
            _item = item;
        }

        public int Subitem
        {
            get { return _subitemIndex; }
        }

        public ListViewItem Item
        {
            get { return _item; }
        }
    }

    /// <summary>
    /// Handlers of ValidEdit set Accept to false to veto the new text. Text and Canceled are fixed
    /// at construction.
    /// </summary>
    public class ValidEditEventArgs : EventArgs
    {
        private bool _canceled;
        private string _text = string.Empty;
        private bool _accept = true;

        public ValidEditEventArgs(string text, bool accept, bool canceled)
        {
            _text = text;
            _accept = accept;
            _canceled = canceled;
        }

        public string Text
        {
            get { return _text; }
        }

        public bool Accept
        {
            get { return _accept; }
            set { _accept = value; }
        }

        public bool Canceled
        {
            get { return _canceled; }
        }
    }
    #endregion

    #region "Background Worker"
    /// <summary>
    /// Class to create a BackgroundWorker that can be aborted
    /// </summary>
    /// <remarks>
    /// This allows us to stop executing background threads that check PI server health.  
    /// When this was implemented, the background threads were not being cleaned up because 
    /// they were constantly waiting for responses from the API calls.
    /// </remarks>
    internal class AbortableBackgroundWorker : BackgroundWorker
    {
        private System.Threading.Thread workerThread;
        /// <summary>
        /// This Boolean is used because if the BGW is disposed before it gets the 
        /// chance to do work, bad things can happen.
        /// </summary>
        public bool EverWorked = false;

        /// <summary>
        /// On DoWork - where all the work gets done.
        /// </summary>
        /// <param name="e">arguments passed into the DoWork function</param>
        protected override void OnDoWork(DoWorkEventArgs e)
        {
            // Remember the thread running DoWork so Abort can target it; each run overwrites it,
            // so Abort only affects the most recent run.
            workerThread = System.Threading.Thread.CurrentThread;
            try
            {
                base.OnDoWork(e);
            }
            catch (System.Threading.ThreadAbortException)
            {
                // A caught ThreadAbortException is rethrown at the end of the catch unless
                // ResetAbort is called; with Cancel set, RunWorkerCompleted reports Cancelled
                // instead of an error.
                e.Cancel = true; //We must set Cancel property to true!
                System.Threading.Thread.ResetAbort(); //Prevents ThreadAbortException propagation
            }
            finally
            {
                workerThread = null;
            }
        }

        /// <summary>
        /// Thread.Abort is a sloppy way of aborting a thread, but it is what BGW exposes.
        /// </summary>
        public void Abort()
        {
            System.Threading.Thread thread = workerThread;
            if (thread != null)
            {
                // Abort raises ThreadAbortException inside OnDoWork on the worker thread, where
                // the catch above turns it into a cancelled run. Clearing the field makes a second
                // Abort call a no-op until the next run starts.
                workerThread = null;
                thread.Abort();
            }
        }
    }

    /// <summary>
    /// A pair of PIServer and ListViewItem because we have to keep track of the correlaton
    /// between a PIServer and the Item to display it on.
    /// </summary>
    internal class ItemPIServerPair
    {
        /// <summary>
        /// Private per-pair lock, so only setBackGroundWorker calls on this pair contend for it.
        /// </summary>
        private object newLock = new Object();
        public ItemPIServerPair(ListViewItem item, PIServer server)
            : this(item, server, null)
        {}
        /// <summary>
        /// Constructor that stores the BackgroundWorker for this object and 
        /// the system variables.
        /// </summary>
        /// <param name="item">ListViewItem to display data in</param>
        /// <param name="server">PIServer to create a DataPipe off of</param>
        /// <param name="worker">BackgroundWorker that will monitor the health tag</param>
        public ItemPIServerPair(ListViewItem item, PIServer server, AbortableBackgroundWorker worker)
        {
            this.Item = item;
            this.PiServer = server;
            this.BackgroundWorker = worker;
            // -1 means no worker index has been assigned yet; setBackGroundWorker sets the real
            // one.
            this.BackgroundWorkerInt = -1;
            this.HealthUpdated = false;
            this.Health = string.Empty;
        }

        /// <summary>
        /// Property for the BackgroundWorker that is keeping track of the health of the PIServer
        /// </summary>
        public AbortableBackgroundWorker BackgroundWorker { get; private set; }

        /// <summary>
        /// Property describing if the health has been updated.  
        /// </summary>
        /// <remarks>
        /// This allows the program to display health information separately from the 
        /// general PI Server information.
        /// </remarks>
        public bool HealthUpdated { get; set; }

        /// <summary>
        /// Property containing the ListViewItem
        /// </summary>
        public System.Windows.Forms.ListViewItem Item { get; set; }

        /// <summary>
        /// Index value for the BackgroundWorker.  This is a unique value for each 
        /// BackgroundWorker to allow the program to call the correct delegate
        /// </summary>
        public int BackgroundWorkerInt { get; set; }

        /// <summary>
        /// Property containing the PIServer
        /// </summary>
        public PIServer PiServer { get; set; }

        /// <summary>
        /// Property containing the Health of the PIServer
        /// </summary>
        public string Health { get; set; }

        /// <summary>
        /// Function to thread-safe set the Background Worker.
        /// If there is already a BGW this will return false and not set the BGW.
        /// </summary>
        /// <param name="worker">The BGW to set. If null this structure will be set as isn't scheduled all over again.</param>
        /// <param name="inBackgroundWorkerInt">the worker unique number</param>
        /// <returns></returns>
        public bool setBackGroundWorker(AbortableBackgroundWorker worker, int inBackgroundWorkerInt)
        {
            // do a quick check.
            if(BackgroundWorker != null)
            {
                return false;
            }

            // ok lock this variable while we re-compute
            lock (newLock)
            {
                // ensure that it has not changed between quick check and grab of the lock.
                if(BackgroundWorker != null)
                {
                    return false;
                }
                // Else set it and also the BGW counter and return true.
                this.BackgroundWorker = worker;
                // The index is written in the same locked step as the worker, so another thread
                // that sees a worker set never pairs it with the index from a different claim.
                this.BackgroundWorkerInt = inBackgroundWorkerInt;
                return true;
            }
        }
    }
    #endregion

}
