using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Time;
using OSIsoft.AF.UI.Search;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// Shared by all AF views (one instance, <see cref="AFOperations.AFControlEventManager"/>): it
    /// passes "refresh this object" and "an import finished" notices between the views, and owns the
    /// update timer with which work requested on another thread reaches the views on the UI thread.
    /// </summary>
    public class AFControlEventManager
    {
        public delegate void RefreshEventHandler(object sender, ControlEventManagerEventArgs e);
        public delegate void ImportEventHandler(object sender, EventArgs e);

        /// <summary>Delay of the update timer after the last restart, in milliseconds.</summary>
        private const double kUpdateInterval = 100;

        private readonly System.Timers.Timer mUpdateTimer;
        private readonly object mLock = new object();

        /// <summary>
        /// Raised when a view refreshed an object, so the other views showing it refresh as well.
        /// The sender is the view that raised it.
        /// </summary>
        public event RefreshEventHandler RefreshEvent;

        /// <summary>Raised when an import finished; views reload what they show.</summary>
        public event ImportEventHandler ImportEvent;

        public AFControlEventManager()
        {
            // One tick per restart: the views that asked for work get it once, shortly after the
            // last request.
            mUpdateTimer = new System.Timers.Timer(kUpdateInterval);
            mUpdateTimer.AutoReset = false;
        }

        /// <summary>
        /// The update timer. Views add their handler to Elapsed; with a synchronizing object set
        /// (see <see cref="SetSynchronizingObject"/>) the handlers run on the UI thread.
        /// </summary>
        public System.Timers.Timer UpdateTimer
        {
            get { return mUpdateTimer; }
        }

        /// <summary>
        /// Starts the update timer again, so it fires once <c>kUpdateInterval</c> after the last call.
        /// Callable from any thread.
        /// </summary>
        public void RestartTimer()
        {
            lock (mLock)
            {
                CheckSynchronizingObject();
                mUpdateTimer.Stop();
                mUpdateTimer.Start();
            }
        }

        /// <summary>
        /// Makes the control the object the timer's Elapsed handlers are marshalled through, unless a
        /// live one is set already. A disposed control is replaced.
        /// </summary>
        public void SetSynchronizingObject(ISynchronizeInvoke synchronizingObject)
        {
            if (synchronizingObject == null)
                return;
            lock (mLock)
            {
                if (!IsUsable(mUpdateTimer.SynchronizingObject))
                {
                    mUpdateTimer.SynchronizingObject = synchronizingObject;
                }
            }
        }

        /// <summary>
        /// Tells every view that the object was refreshed by <paramref name="sender"/>.
        /// </summary>
        public void RaiseRefreshEvent(object sender, object eventObject)
        {
            RefreshEventHandler handler = RefreshEvent;
            if (handler != null)
            {
                handler(sender, new ControlEventManagerEventArgs(ControlEventAction.Refresh, eventObject));
            }
        }

        /// <summary>
        /// Tells every view that an import finished.
        /// </summary>
        public void RaiseImportEvent(object sender)
        {
            ImportEventHandler handler = ImportEvent;
            if (handler != null)
            {
                handler(sender, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Drops a synchronizing object whose control went away; the handlers then run on the timer
        /// thread and marshal themselves (the views check InvokeRequired).
        /// </summary>
        private void CheckSynchronizingObject()
        {
            if (mUpdateTimer.SynchronizingObject != null && !IsUsable(mUpdateTimer.SynchronizingObject))
            {
                mUpdateTimer.SynchronizingObject = null;
            }
        }

        private static bool IsUsable(ISynchronizeInvoke synchronizingObject)
        {
            if (synchronizingObject == null)
                return false;
            Control control = synchronizingObject as Control;
            if (control != null)
                return !control.IsDisposed && !control.Disposing && control.IsHandleCreated;
            return true;
        }
    }
}
