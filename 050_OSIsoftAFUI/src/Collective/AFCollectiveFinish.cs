/*
 * Creates the collective on the primary server, or takes the primary's existing collective and
 * adds the secondaries to it, then runs replication on a background thread until every secondary
 * reports a good sync state. CreateCollective must be called first: it does the creation on the
 * calling thread and starts the worker only if that succeeds. The worker and the UI thread share
 * the volatile progress flags. The worker writes them, and the wizard reads them whenever
 * UserCriteriaChanged fires. Progress lines from either thread reach the list box through Report,
 * which marshals them to the UI thread.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Collective;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Time;
using OSIsoft.AF.UI.Search;
using OSIsoft.AF.UI;

namespace OSIsoft.AF.UI.Collective
{
    /// <summary>
    /// Last page of the collective wizards: makes the collective on the primary (or, with
    /// <see cref="SecondaryAdditionsOnly"/>, adds the secondaries to the primary's collective), then
    /// starts replication on the primary and the secondaries on a worker thread and follows it until
    /// every secondary is in sync. The progress is listed on the page; the wizard reads the flags
    /// when the page raises <see cref="AFWizardPage.UserCriteriaChanged"/> (also from the worker thread).
    /// </summary>
    public class AFCollectiveFinish : AFWizardPage
    {
        /// <summary>How often, and how long at most, the secondaries are asked for their sync state.</summary>
        private static readonly TimeSpan kPollInterval = TimeSpan.FromSeconds(2);
        /// <summary>
        /// With a 2 s poll interval, this allows at most about 900 checks of the secondaries' sync
        /// state before the wait gives up.
        /// </summary>
        private static readonly TimeSpan kReplicationTimeout = TimeSpan.FromMinutes(30);

        private readonly ListBox listProgress;
        /// <summary>
        /// Keys are the chosen secondaries. Values stay null until CreateCollective fills in the
        /// member each key became.
        /// </summary>
        private Dictionary<PISystem, AFCollectiveMember> mSecondaryServers = new Dictionary<PISystem, AFCollectiveMember>();
        private AFCollective mCollective;
        private Thread mReplicationThread;
        /// <summary>
        /// The UI thread sets this, and the worker reads it on each pass of the polling loop in
        /// WaitForSecondaries.
        /// </summary>
        private volatile bool mStopThreads;
        /// <summary>
        /// These flags and the exception are written on the worker thread and read on the UI
        /// thread, so they are volatile to make each write visible to the reader.
        /// </summary>
        private volatile bool mCollectiveCreated;
        private volatile bool mReplicationStarted;
        private volatile bool mReplicationFinished;
        private volatile bool mPrimaryReplicationCompleted;
        private volatile bool mSecondaryReplicationsCompleted;
        private volatile bool mCollectiveCreationCompleted;
        private volatile Exception mReplicationException;

        public AFCollectiveFinish()
        {
            SuspendLayout();
            // The list fills the page, and the horizontal scrollbar keeps long error messages
            // readable.
            listProgress = new ListBox { Name = "listProgress", Dock = DockStyle.Fill, IntegralHeight = false, HorizontalScrollbar = true };
            Controls.Add(listProgress);
            Name = "AFCollectiveFinish";
            ResumeLayout(false);
        }

        #region what the wizard chose

        /// <summary>Only secondaries are added to the existing collective of the primary.</summary>
        [DefaultValue(false)]
        public bool SecondaryAdditionsOnly { get; set; }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PISystem PrimaryServer { get; set; }

        /// <summary>The secondaries, with their members once the collective has them.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Dictionary<PISystem, AFCollectiveMember> SecondaryServers
        {
            get { return mSecondaryServers; }
            // A null assignment becomes an empty dictionary, so the loops over keys and values
            // never meet a null collection.
            set { mSecondaryServers = value ?? new Dictionary<PISystem, AFCollectiveMember>(); }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string PrimaryDescription { get; set; }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string CollectiveDescription { get; set; }

        #endregion

        #region progress

        /// <summary>The collective exists with all chosen members.</summary>
        public bool CollectiveCreated { get { return mCollectiveCreated; } }

        /// <summary>Replication was started.</summary>
        public bool ReplicationStarted { get { return mReplicationStarted; } }

        /// <summary>Replication ended (in sync, failed, timed out or stopped).</summary>
        public bool ReplicationFinished { get { return mReplicationFinished; } }

        /// <summary>The primary publishes its data.</summary>
        public bool PrimaryReplicationCompleted { get { return mPrimaryReplicationCompleted; } }

        /// <summary>Every secondary is in sync with the primary.</summary>
        public bool SecondaryReplicationsCompleted { get { return mSecondaryReplicationsCompleted; } }

        /// <summary>The whole creation, replication included, ended without an error.</summary>
        public bool CollectiveCreationCompleted { get { return mCollectiveCreationCompleted; } }

        /// <summary>The error that stopped the creation or the replication, if any.</summary>
        public Exception ReplicationException { get { return mReplicationException; } }

        #endregion

        /// <summary>
        /// Makes the collective (or adds the secondaries to it) and starts the replication; false
        /// (with <see cref="ReplicationException"/> set) when the collective could not be made.
        /// </summary>
        public bool CreateCollective(string primaryDescription, string collectiveDescription)
        {
            // Empty arguments keep any descriptions already set through the properties.
            if (!string.IsNullOrEmpty(primaryDescription))
                PrimaryDescription = primaryDescription;
            if (!string.IsNullOrEmpty(collectiveDescription))
                CollectiveDescription = collectiveDescription;
            mReplicationException = null;
            // Without a primary, the call fails before any server is contacted.
            if (PrimaryServer == null)
            {
                Fail(new InvalidOperationException(Properties.Resources.ERR_FailedToCreateCollective));
                return false;
            }

            // The caller's cursor is saved so the finally block puts it back, on failure as well.
            Cursor cursor = Cursor;
            try
            {
                Cursor = Cursors.WaitCursor;
                Report(SecondaryAdditionsOnly ? Properties.Resources.MSG_PleaseWaitAddingSecondaries : Properties.Resources.MSG_PleaseWaitCreatingCollective);
                if (SecondaryAdditionsOnly)
                {
                    mCollective = PrimaryServer.Collective;
                    if (mCollective == null)
                        throw new InvalidOperationException(Properties.Resources.ERR_CollectiveCannotBeNull);
                }
                else
                {
                    // The primary's description is set only when the primary member can be found
                    // and a description was given.
                    mCollective = PrimaryServer.CreateCollective();
                    AFCollectiveMember primary = mCollective.FindPrimary();
                    if (primary != null && !string.IsNullOrEmpty(PrimaryDescription))
                        primary.Description = PrimaryDescription;
                }

                // Copying the keys lets the loop write each member back into the same dictionary
                // without changing the collection it walks.
                foreach (PISystem system in new List<PISystem>(mSecondaryServers.Keys))
                {
                    // Giving the primary as a secondary throws here, and the catch below turns
                    // that into a failed creation.
                    if (object.Equals(system, PrimaryServer))
                        throw new InvalidOperationException(Properties.Resources.ERR_CannotAddPrimaryServerAsSecondary);
                    mSecondaryServers[system] = mCollective.Members.Add(system);
                    Report(system.Name);
                }
                // The new members are committed in one call, and only after this succeeds is
                // CollectiveCreated set.
                mCollective.ApplyChanges();
                mCollectiveCreated = true;
                Report(Properties.Resources.MSG_CollectiveCreatedSuccessfully);
            }
            catch (Exception ex)
            {
                Fail(ex);
                return false;
            }
            finally
            {
                Cursor = cursor;
            }

            // Replication starts outside the try, so a failed creation returns false without
            // starting the worker.
            StartReplication();
            return true;
        }

        /// <summary>Stops following the replication (the replication itself goes on on the servers).</summary>
        public void StopAllThreads()
        {
            mStopThreads = true;
            // The field is copied so the check and the Join use the same thread even if another
            // call clears the field. Skipping the current thread avoids waiting out the timeout on
            // itself.
            Thread thread = mReplicationThread;
            if (thread != null && thread.IsAlive && thread != Thread.CurrentThread)
                thread.Join(TimeSpan.FromSeconds(10));
            mReplicationThread = null;
        }

        private void StartReplication()
        {
            // Clearing the stop flag keeps a stop requested by an earlier run from ending this one
            // at once.
            mStopThreads = false;
            mReplicationStarted = true;
            Report(Properties.Resources.MSG_ReplicationHasBegunOnCollective);
            // This lets the wizard see ReplicationStarted while UserCompletedEntry is still false.
            OnUserCriteriaChanged(EventArgs.Empty);
            mReplicationThread = new Thread(Replicate) { IsBackground = true, Name = "AFCollectiveFinish replication" };
            mReplicationThread.Start();
        }

        /// <summary>The worker: the primary publishes, each secondary subscribes, then the sync state is followed.</summary>
        private void Replicate()
        {
            try
            {
                // When only secondaries are added, the primary is not asked to start replication,
                // but PrimaryReplicationCompleted is still set.
                if (!SecondaryAdditionsOnly)
                {
                    AFCollectiveMember primary = mCollective.FindPrimary();
                    if (primary != null)
                        primary.StartReplication();
                }
                mPrimaryReplicationCompleted = true;

                // Secondaries whose value is still null have no member and are skipped.
                List<AFCollectiveMember> secondaries = new List<AFCollectiveMember>();
                foreach (AFCollectiveMember member in mSecondaryServers.Values)
                    if (member != null)
                        secondaries.Add(member);

                if (secondaries.Count == 0)
                {
                    Report(Properties.Resources.MSG_NoSecondariesToReplicate);
                }
                else
                {
                    Report(Properties.Resources.MSG_BeginningReplicationOnSecondaries);
                    foreach (AFCollectiveMember member in secondaries)
                        member.StartReplication();
                    WaitForSecondaries(secondaries);
                }
                // If the wait was stopped or timed out, both completion flags stay false and
                // ReplicationException stays null. The wizard then sees ReplicationFinished alone.
                if (mSecondaryReplicationsCompleted || secondaries.Count == 0)
                {
                    mSecondaryReplicationsCompleted = true;
                    mCollectiveCreationCompleted = true;
                    Report(Properties.Resources.MSG_ReplicationHasFinished);
                }
            }
            catch (Exception ex)
            {
                // Any error, including a Failed sync state, is recorded and listed, and it leaves
                // CollectiveCreationCompleted false.
                mReplicationException = ex;
                Report(ex.Message);
            }
            finally
            {
                mReplicationFinished = true;
                // If UserCompletedEntry was already true, its setter raises nothing, so the event
                // is also raised explicitly. This ensures the wizard always learns that
                // replication has finished. The handlers run on this worker thread.
                UserCompletedEntry = true;
                OnUserCriteriaChanged(EventArgs.Empty);
            }
        }

        private void WaitForSecondaries(List<AFCollectiveMember> secondaries)
        {
            // The deadline is fixed once, so a slow Refresh counts toward the 30 minutes.
            DateTime end = DateTime.UtcNow + kReplicationTimeout;
            List<AFCollectiveMember> waiting = new List<AFCollectiveMember>(secondaries);
            // The loop ends on a stop request, when every secondary is in sync, or at the
            // deadline, whichever comes first.
            while (!mStopThreads && waiting.Count > 0 && DateTime.UtcNow < end)
            {
                // The member states are re-read before each round, so SyncStatus reflects the
                // servers' current state.
                mCollective.Refresh();
                // The array copy lets members be removed from the waiting list during the loop.
                foreach (AFCollectiveMember member in waiting.ToArray())
                {
                    if (member.SyncStatus == AFSyncStatus.Good)
                    {
                        waiting.Remove(member);
                        Report(member.Name + ": " + Properties.Resources.MSG_SecondaryReplicationComplete);
                    }
                    else if (member.SyncStatus == AFSyncStatus.Failed)
                    {
                        // One failed secondary ends the whole wait, and the remaining members are
                        // not checked again.
                        throw new InvalidOperationException(member.Name + ": " + string.Format(System.Globalization.CultureInfo.CurrentCulture, Properties.Resources.FMT_Collective_SyncStatus, member.SyncStatus));
                    }
                }
                // No sleep after the last secondary is in sync. For example, with two secondaries
                // that are both good on the first round, the loop exits at once.
                if (waiting.Count > 0)
                    Thread.Sleep(kPollInterval);
            }
            // This stays false after a stop or a timeout with members still waiting.
            if (waiting.Count == 0)
            {
                mSecondaryReplicationsCompleted = true;
                Report(Properties.Resources.MSG_CompletedReplicationOnSecondaries);
            }
        }

        /// <summary>
        /// Marking the entry complete lets the wizard move on after a failure. The explicit event
        /// covers the case where the flag was already true.
        /// </summary>
        private void Fail(Exception ex)
        {
            mReplicationException = ex;
            Report(Properties.Resources.ERR_FailedToCreateCollective);
            Report(ex.Message);
            UserCompletedEntry = true;
            OnUserCriteriaChanged(EventArgs.Empty);
        }

        /// <summary>Adds a line to the progress list (from any thread).</summary>
        private void Report(string text)
        {
            // Empty messages, such as a resource or exception text that is empty, add no line.
            if (string.IsNullOrEmpty(text))
                return;
            if (InvokeRequired)
            {
                // BeginInvoke posts the call without blocking the worker. Without a live handle
                // the line is dropped instead of throwing.
                if (IsHandleCreated && !IsDisposed)
                    BeginInvoke(new Action<string>(Report), text);
                return;
            }
            int index = listProgress.Items.Add(text);
            // Setting TopIndex scrolls the newest line into view.
            listProgress.TopIndex = index;
        }

        protected override void Dispose(bool disposing)
        {
            // The worker is stopped and waited on before the controls it reports to are disposed.
            if (disposing)
                StopAllThreads();
            base.Dispose(disposing);
        }
    }
}
