/*
 * Connects .NET delegates to the COM events of an ellipse object through the standard
 * connection-point protocol. The constructor keeps only a weak reference to the object's
 * IConnectionPointContainer, and the first add_ call runs Init, which asks that container for one
 * connection point and starts an empty sink list. Every add_ method creates a new
 * EEllipse_SinkHelper, advises it on that shared connection point, and stores the returned cookie
 * and the delegate in it before appending it to the list. Every remove_ method finds the first
 * sink holding an equal delegate and unadvises it by cookie. When that was the last sink, it
 * releases the connection point and clears both fields, so a later add_ starts over with Init. All
 * add_ and remove_ methods hold a monitor lock on this object while they touch the list or the
 * connection point.
 */
namespace PBSymLib {
    using System;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;
    using System.Collections;
    internal sealed partial class EEllipse_EventProvider : EEllipse_Event, System.IDisposable {
        /// <summary>
        /// Weak so this provider does not keep the COM object alive. Init reads Target, which
        /// becomes null once the container has been collected, so the container must still be
        /// reachable whenever Init has to run.
        /// </summary>
        private System.WeakReference m_wkConnectionPointContainer;
        /// <summary>
        /// Holds one EEllipse_SinkHelper per added handler, in the order added. It is null before
        /// the first add_ and again after the last sink is removed, and it is read or changed only
        /// under the lock.
        /// </summary>
        private System.Collections.ArrayList m_aEventSinkHelpers;
        /// <summary>
        /// A single connection point shared by every sink, whatever its event. Null means it has
        /// not been set up yet or was already released, and add_ methods test it to decide whether
        /// Init must run.
        /// </summary>
        private IConnectionPoint m_ConnectionPoint;
        /// <summary>
        /// Called only from add_ methods, with the lock held and m_ConnectionPoint null. Replacing
        /// the list loses nothing, because the remove_ methods null the list together with the
        /// connection point.
        /// </summary>
        private void Init() {
            IConnectionPoint tmpConnectionPoint = null;
            // These 16 bytes make up the interface ID handed to FindConnectionPoint; the container
            // answers with the connection point for that outgoing interface.
            System.Guid tmpIID = new System.Guid(new byte[] {
                        0x14,
                        0x9d,
                        0x37,
                        0xa5,
                        0xa0,
                        0x45,
                        0xd1,
                        0x11,
                        0xaa,
                        0xb1,
                        0x00,
                        0xa0,
                        0xc9,
                        0x23,
                        0x69,
                        0x3b});
            ((IConnectionPointContainer)(this.m_wkConnectionPointContainer.Target)).FindConnectionPoint(ref tmpIID, out tmpConnectionPoint);
            this.m_ConnectionPoint = ((IConnectionPoint)(tmpConnectionPoint));
            // Starts a fresh empty list; sinks are appended to it only after a successful Advise.
            this.m_aEventSinkHelpers = new System.Collections.ArrayList();
        }
        /// <summary>
        /// Registers one handler as its own COM connection. Adding the same delegate twice makes
        /// two sinks with two cookies, and each needs its own remove_Click call.
        /// </summary>
        public void add_Click(EEllipse_ClickEventHandler A_1) {
            EEllipse_SinkHelper tmpSinkHelper;
            int dwCookie;
            // lockTaken lets the finally block call Monitor.Exit only if Enter really acquired the
            // lock, so a failure inside Enter never leads to an unmatched Exit.
            bool lockTaken = false;
            try {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                // Lazy setup: the connection point exists only while at least one handler of any
                // event is attached.
                if ((this.m_ConnectionPoint == null)) {
                    this.Init();
                }
                tmpSinkHelper = new EEllipse_SinkHelper();
                dwCookie = 0;
                // Advise hooks the new sink into the COM object's event source and returns the
                // cookie that later names this connection to Unadvise. If Advise throws, the sink
                // is never added to the list.
                this.m_ConnectionPoint.Advise(tmpSinkHelper, out dwCookie);
                tmpSinkHelper.m_dwCookie = dwCookie;
                // Only the Click field of this sink is filled; each add_ method sets the field for
                // its own event and leaves the others as the new sink has them.
                tmpSinkHelper.m_ClickDelegate = A_1;
                // Appended only after Advise returned, so every sink in the list carries a cookie
                // from an accepted connection.
                this.m_aEventSinkHelpers.Add(tmpSinkHelper);
            }
            finally {
                if (lockTaken) {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }
        /// <summary>
        /// Removes at most one sink: the first whose Click delegate equals A_1 under delegate
        /// equality (same target and method). A delegate that was never added, or a call made while
        /// the list is null, changes nothing.
        /// </summary>
        public void remove_Click(EEllipse_ClickEventHandler A_1) {
            int intIndex;
            int intCount;
            EEllipse_SinkHelper tmpSinkHelper;
            bool lockTaken = false;
            try {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                if ((this.m_aEventSinkHelpers != null)) {
                    // Count taken before any removal, used afterwards to tell whether other sinks
                    // remain. Example: with sinks for Click and Move, intCount is 2, so removing
                    // the Click sink keeps the connection point for Move.
                    intCount = this.m_aEventSinkHelpers.Count;
                    intIndex = 0;
                    if ((0 < intCount)) {
                        do {
                            tmpSinkHelper = ((EEllipse_SinkHelper)(this.m_aEventSinkHelpers[intIndex]));
                            // Sinks created by other add_ methods have a null Click field and are
                            // passed over by this test.
                            if (((tmpSinkHelper.m_ClickDelegate != null) 
                                        && ((tmpSinkHelper.m_ClickDelegate.Equals(A_1) == true)))) {
                                // Removing by index inside the loop works only because the loop
                                // breaks right after, so the shifted indices are never read.
                                this.m_aEventSinkHelpers.RemoveAt(intIndex);
                                // The cookie stored at add time tells the connection point which
                                // of its connections to drop.
                                this.m_ConnectionPoint.Unadvise(tmpSinkHelper.m_dwCookie);
                                // intCount above 1 means at least one sink is still in the list,
                                // so the shared connection point has to stay.
                                if ((intCount > 1)) {
                                    break;
                                }
                                // Last sink gone (intCount was 1): release the runtime wrapper of
                                // the connection point and null both fields, so the next add_ runs
                                // Init and builds a new list.
                                Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                                break;
                            }
                            // No match at this index; the loop stops after checking all intCount
                            // entries.
                            intIndex = (intIndex + 1);
                        }
                        while ((intIndex < intCount));
                    }
                }
            }
            finally {
                if (lockTaken) {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }
        /// <summary>
        /// Same steps as add_Click, but the handler goes into the sink's BeforeRightClick field;
        /// the new sink joins the same connection point as sinks of every other event.
        /// </summary>
        public void add_BeforeRightClick(EEllipse_BeforeRightClickEventHandler A_1) {
            EEllipse_SinkHelper tmpSinkHelper;
            int dwCookie;
            bool lockTaken = false;
            try {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                if ((this.m_ConnectionPoint == null)) {
                    this.Init();
                }
                tmpSinkHelper = new EEllipse_SinkHelper();
                dwCookie = 0;
                // Each call advises a separate sink, so the COM object holds one connection per
                // attached handler, not one per event.
                this.m_ConnectionPoint.Advise(tmpSinkHelper, out dwCookie);
                tmpSinkHelper.m_dwCookie = dwCookie;
                tmpSinkHelper.m_BeforeRightClickDelegate = A_1;
                this.m_aEventSinkHelpers.Add(tmpSinkHelper);
            }
            finally {
                if (lockTaken) {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }
        /// <summary>
        /// Same search as remove_Click, applied to the BeforeRightClick field; sinks made for other
        /// events leave this field null and never match.
        /// </summary>
        public void remove_BeforeRightClick(EEllipse_BeforeRightClickEventHandler A_1) {
            int intIndex;
            int intCount;
            EEllipse_SinkHelper tmpSinkHelper;
            bool lockTaken = false;
            try {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                if ((this.m_aEventSinkHelpers != null)) {
                    intCount = this.m_aEventSinkHelpers.Count;
                    intIndex = 0;
                    if ((0 < intCount)) {
                        do {
                            tmpSinkHelper = ((EEllipse_SinkHelper)(this.m_aEventSinkHelpers[intIndex]));
                            if (((tmpSinkHelper.m_BeforeRightClickDelegate != null) 
                                        && ((tmpSinkHelper.m_BeforeRightClickDelegate.Equals(A_1) == true)))) {
                                this.m_aEventSinkHelpers.RemoveAt(intIndex);
                                this.m_ConnectionPoint.Unadvise(tmpSinkHelper.m_dwCookie);
                                // Example: sinks [Click, BeforeRightClick]; removing the
                                // BeforeRightClick handler matches at index 1 with intCount 2, so
                                // it is unadvised and the connection point stays for the Click
                                // sink.
                                if ((intCount > 1)) {
                                    break;
                                }
                                Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                                break;
                            }
                            intIndex = (intIndex + 1);
                        }
                        while ((intIndex < intCount));
                    }
                }
            }
            finally {
                if (lockTaken) {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }
        /// <summary>
        /// Lazily sets up the shared connection point if needed, then advises a new sink carrying
        /// this handler in its BeforeDoubleClick field.
        /// </summary>
        public void add_BeforeDoubleClick(EEllipse_BeforeDoubleClickEventHandler A_1) {
            EEllipse_SinkHelper tmpSinkHelper;
            int dwCookie;
            bool lockTaken = false;
            try {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                if ((this.m_ConnectionPoint == null)) {
                    this.Init();
                }
                tmpSinkHelper = new EEllipse_SinkHelper();
                dwCookie = 0;
                // Under the connection-point contract each Advise yields its own cookie, so two
                // sinks holding the same delegate can still be unadvised one at a time.
                this.m_ConnectionPoint.Advise(tmpSinkHelper, out dwCookie);
                tmpSinkHelper.m_dwCookie = dwCookie;
                tmpSinkHelper.m_BeforeDoubleClickDelegate = A_1;
                this.m_aEventSinkHelpers.Add(tmpSinkHelper);
            }
            finally {
                if (lockTaken) {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }
        /// <summary>
        /// With the same handler added twice, the first call removes the earlier sink (lower index)
        /// and a second call removes the other.
        /// </summary>
        public void remove_BeforeDoubleClick(EEllipse_BeforeDoubleClickEventHandler A_1) {
            int intIndex;
            int intCount;
            EEllipse_SinkHelper tmpSinkHelper;
            bool lockTaken = false;
            try {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                if ((this.m_aEventSinkHelpers != null)) {
                    intCount = this.m_aEventSinkHelpers.Count;
                    intIndex = 0;
                    if ((0 < intCount)) {
                        do {
                            tmpSinkHelper = ((EEllipse_SinkHelper)(this.m_aEventSinkHelpers[intIndex]));
                            if (((tmpSinkHelper.m_BeforeDoubleClickDelegate != null) 
                                        && ((tmpSinkHelper.m_BeforeDoubleClickDelegate.Equals(A_1) == true)))) {
                                this.m_aEventSinkHelpers.RemoveAt(intIndex);
                                this.m_ConnectionPoint.Unadvise(tmpSinkHelper.m_dwCookie);
                                if ((intCount > 1)) {
                                    break;
                                }
                                // Release happens only on this path, so the connection point lives
                                // as long as any sink of any event remains in the list.
                                Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                                break;
                            }
                            intIndex = (intIndex + 1);
                        }
                        while ((intIndex < intCount));
                    }
                }
            }
            finally {
                if (lockTaken) {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }
        /// <summary>
        /// If Init runs and FindConnectionPoint throws, the exception leaves this method after the
        /// lock is released, and m_ConnectionPoint stays null so the next add_ tries Init again.
        /// </summary>
        public void add_Move(EEllipse_MoveEventHandler A_1) {
            EEllipse_SinkHelper tmpSinkHelper;
            int dwCookie;
            bool lockTaken = false;
            try {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                if ((this.m_ConnectionPoint == null)) {
                    this.Init();
                }
                tmpSinkHelper = new EEllipse_SinkHelper();
                dwCookie = 0;
                this.m_ConnectionPoint.Advise(tmpSinkHelper, out dwCookie);
                tmpSinkHelper.m_dwCookie = dwCookie;
                // Handler stored in the Move field; the cookie was set just before, so the sink is
                // complete before it is listed.
                tmpSinkHelper.m_MoveDelegate = A_1;
                this.m_aEventSinkHelpers.Add(tmpSinkHelper);
            }
            finally {
                if (lockTaken) {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }
        /// <summary>
        /// Unhooks one Move handler, matching on the sink's Move field only.
        /// </summary>
        public void remove_Move(EEllipse_MoveEventHandler A_1) {
            int intIndex;
            int intCount;
            EEllipse_SinkHelper tmpSinkHelper;
            bool lockTaken = false;
            try {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                if ((this.m_aEventSinkHelpers != null)) {
                    intCount = this.m_aEventSinkHelpers.Count;
                    intIndex = 0;
                    if ((0 < intCount)) {
                        do {
                            tmpSinkHelper = ((EEllipse_SinkHelper)(this.m_aEventSinkHelpers[intIndex]));
                            if (((tmpSinkHelper.m_MoveDelegate != null) 
                                        && ((tmpSinkHelper.m_MoveDelegate.Equals(A_1) == true)))) {
                                this.m_aEventSinkHelpers.RemoveAt(intIndex);
                                this.m_ConnectionPoint.Unadvise(tmpSinkHelper.m_dwCookie);
                                // Example: sinks [Move, Click], removing Move: intCount is 2, so
                                // after RemoveAt the Click sink remains and the connection point
                                // is kept.
                                if ((intCount > 1)) {
                                    break;
                                }
                                // Example: only the Move sink is left, so intCount is 1; after
                                // Unadvise the list is empty and the connection point is released
                                // here.
                                Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                                break;
                            }
                            intIndex = (intIndex + 1);
                        }
                        while ((intIndex < intCount));
                    }
                }
            }
            finally {
                if (lockTaken) {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }
        /// <summary>
        /// Attaches a BeforeDelete handler through its own new sink and cookie on the shared
        /// connection point.
        /// </summary>
        public void add_BeforeDelete(EEllipse_BeforeDeleteEventHandler A_1) {
            EEllipse_SinkHelper tmpSinkHelper;
            int dwCookie;
            bool lockTaken = false;
            try {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                if ((this.m_ConnectionPoint == null)) {
                    this.Init();
                }
                tmpSinkHelper = new EEllipse_SinkHelper();
                dwCookie = 0;
                this.m_ConnectionPoint.Advise(tmpSinkHelper, out dwCookie);
                tmpSinkHelper.m_dwCookie = dwCookie;
                tmpSinkHelper.m_BeforeDeleteDelegate = A_1;
                this.m_aEventSinkHelpers.Add(tmpSinkHelper);
            }
            finally {
                if (lockTaken) {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }
        /// <summary>
        /// Detaches the first sink whose BeforeDelete delegate equals A_1; a null A_1 never matches
        /// a stored non-null delegate, so nothing is removed.
        /// </summary>
        public void remove_BeforeDelete(EEllipse_BeforeDeleteEventHandler A_1) {
            int intIndex;
            int intCount;
            EEllipse_SinkHelper tmpSinkHelper;
            bool lockTaken = false;
            try {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                if ((this.m_aEventSinkHelpers != null)) {
                    intCount = this.m_aEventSinkHelpers.Count;
                    intIndex = 0;
                    if ((0 < intCount)) {
                        do {
                            tmpSinkHelper = ((EEllipse_SinkHelper)(this.m_aEventSinkHelpers[intIndex]));
                            if (((tmpSinkHelper.m_BeforeDeleteDelegate != null) 
                                        && ((tmpSinkHelper.m_BeforeDeleteDelegate.Equals(A_1) == true)))) {
                                this.m_aEventSinkHelpers.RemoveAt(intIndex);
                                this.m_ConnectionPoint.Unadvise(tmpSinkHelper.m_dwCookie);
                                if ((intCount > 1)) {
                                    break;
                                }
                                Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                                break;
                            }
                            intIndex = (intIndex + 1);
                        }
                        while ((intIndex < intCount));
                    }
                }
            }
            finally {
                if (lockTaken) {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }
        /// <summary>
        /// Attaches a StateChanged handler through its own new sink and cookie on the shared
        /// connection point.
        /// </summary>
        public void add_StateChanged(EEllipse_StateChangedEventHandler A_1) {
            EEllipse_SinkHelper tmpSinkHelper;
            int dwCookie;
            bool lockTaken = false;
            try {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                if ((this.m_ConnectionPoint == null)) {
                    this.Init();
                }
                tmpSinkHelper = new EEllipse_SinkHelper();
                dwCookie = 0;
                this.m_ConnectionPoint.Advise(tmpSinkHelper, out dwCookie);
                tmpSinkHelper.m_dwCookie = dwCookie;
                tmpSinkHelper.m_StateChangedDelegate = A_1;
                this.m_aEventSinkHelpers.Add(tmpSinkHelper);
            }
            finally {
                if (lockTaken) {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }
        /// <summary>
        /// Detaches the first sink whose StateChanged delegate equals A_1, and releases the
        /// connection point when that was the only sink left.
        /// </summary>
        public void remove_StateChanged(EEllipse_StateChangedEventHandler A_1) {
            int intIndex;
            int intCount;
            EEllipse_SinkHelper tmpSinkHelper;
            bool lockTaken = false;
            try {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                if ((this.m_aEventSinkHelpers != null)) {
                    intCount = this.m_aEventSinkHelpers.Count;
                    intIndex = 0;
                    if ((0 < intCount)) {
                        do {
                            tmpSinkHelper = ((EEllipse_SinkHelper)(this.m_aEventSinkHelpers[intIndex]));
                            if (((tmpSinkHelper.m_StateChangedDelegate != null) 
                                        && ((tmpSinkHelper.m_StateChangedDelegate.Equals(A_1) == true)))) {
                                this.m_aEventSinkHelpers.RemoveAt(intIndex);
                                this.m_ConnectionPoint.Unadvise(tmpSinkHelper.m_dwCookie);
                                if ((intCount > 1)) {
                                    break;
                                }
                                Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                                break;
                            }
                            intIndex = (intIndex + 1);
                        }
                        while ((intIndex < intCount));
                    }
                }
            }
            finally {
                if (lockTaken) {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }
        /// <summary>
        /// Attaches a MouseOver handler, running Init first if no connection point is held.
        /// </summary>
        public void add_MouseOver(EEllipse_MouseOverEventHandler A_1) {
            EEllipse_SinkHelper tmpSinkHelper;
            int dwCookie;
            bool lockTaken = false;
            try {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                if ((this.m_ConnectionPoint == null)) {
                    this.Init();
                }
                tmpSinkHelper = new EEllipse_SinkHelper();
                dwCookie = 0;
                this.m_ConnectionPoint.Advise(tmpSinkHelper, out dwCookie);
                tmpSinkHelper.m_dwCookie = dwCookie;
                tmpSinkHelper.m_MouseOverDelegate = A_1;
                this.m_aEventSinkHelpers.Add(tmpSinkHelper);
            }
            finally {
                if (lockTaken) {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }
        /// <summary>
        /// Detaches the first sink whose MouseOver delegate equals A_1; calling it after every
        /// handler was removed finds a null list and does nothing.
        /// </summary>
        public void remove_MouseOver(EEllipse_MouseOverEventHandler A_1) {
            int intIndex;
            int intCount;
            EEllipse_SinkHelper tmpSinkHelper;
            bool lockTaken = false;
            try {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                if ((this.m_aEventSinkHelpers != null)) {
                    intCount = this.m_aEventSinkHelpers.Count;
                    intIndex = 0;
                    if ((0 < intCount)) {
                        do {
                            tmpSinkHelper = ((EEllipse_SinkHelper)(this.m_aEventSinkHelpers[intIndex]));
                            if (((tmpSinkHelper.m_MouseOverDelegate != null) 
                                        && ((tmpSinkHelper.m_MouseOverDelegate.Equals(A_1) == true)))) {
                                this.m_aEventSinkHelpers.RemoveAt(intIndex);
                                this.m_ConnectionPoint.Unadvise(tmpSinkHelper.m_dwCookie);
                                if ((intCount > 1)) {
                                    break;
                                }
                                Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                                break;
                            }
                            intIndex = (intIndex + 1);
                        }
                        while ((intIndex < intCount));
                    }
                }
            }
            finally {
                if (lockTaken) {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }
        /// <summary>
        /// Attaches a MouseOut handler through its own new sink and cookie on the shared connection
        /// point.
        /// </summary>
        public void add_MouseOut(EEllipse_MouseOutEventHandler A_1) {
            EEllipse_SinkHelper tmpSinkHelper;
            int dwCookie;
            bool lockTaken = false;
            try {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                if ((this.m_ConnectionPoint == null)) {
                    this.Init();
                }
                tmpSinkHelper = new EEllipse_SinkHelper();
                dwCookie = 0;
                this.m_ConnectionPoint.Advise(tmpSinkHelper, out dwCookie);
                tmpSinkHelper.m_dwCookie = dwCookie;
                tmpSinkHelper.m_MouseOutDelegate = A_1;
                this.m_aEventSinkHelpers.Add(tmpSinkHelper);
            }
            finally {
                if (lockTaken) {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }
        /// <summary>
        /// Detaches the first sink whose MouseOut delegate equals A_1, with the same
        /// keep-or-release rule as the other remove_ methods.
        /// </summary>
        public void remove_MouseOut(EEllipse_MouseOutEventHandler A_1) {
            int intIndex;
            int intCount;
            EEllipse_SinkHelper tmpSinkHelper;
            bool lockTaken = false;
            try {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                if ((this.m_aEventSinkHelpers != null)) {
                    intCount = this.m_aEventSinkHelpers.Count;
                    intIndex = 0;
                    if ((0 < intCount)) {
                        do {
                            tmpSinkHelper = ((EEllipse_SinkHelper)(this.m_aEventSinkHelpers[intIndex]));
                            if (((tmpSinkHelper.m_MouseOutDelegate != null) 
                                        && ((tmpSinkHelper.m_MouseOutDelegate.Equals(A_1) == true)))) {
                                this.m_aEventSinkHelpers.RemoveAt(intIndex);
                                this.m_ConnectionPoint.Unadvise(tmpSinkHelper.m_dwCookie);
                                if ((intCount > 1)) {
                                    break;
                                }
                                Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                                break;
                            }
                            intIndex = (intIndex + 1);
                        }
                        while ((intIndex < intCount));
                    }
                }
            }
            finally {
                if (lockTaken) {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }
        /// <summary>
        /// Attaches a ToolTipText handler through its own new sink and cookie on the shared
        /// connection point.
        /// </summary>
        public void add_ToolTipText(EEllipse_ToolTipTextEventHandler A_1) {
            EEllipse_SinkHelper tmpSinkHelper;
            int dwCookie;
            bool lockTaken = false;
            try {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                if ((this.m_ConnectionPoint == null)) {
                    this.Init();
                }
                tmpSinkHelper = new EEllipse_SinkHelper();
                dwCookie = 0;
                this.m_ConnectionPoint.Advise(tmpSinkHelper, out dwCookie);
                tmpSinkHelper.m_dwCookie = dwCookie;
                tmpSinkHelper.m_ToolTipTextDelegate = A_1;
                this.m_aEventSinkHelpers.Add(tmpSinkHelper);
            }
            finally {
                if (lockTaken) {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }
        /// <summary>
        /// Detaches the first sink whose ToolTipText delegate equals A_1, leaving sinks of other
        /// events untouched.
        /// </summary>
        public void remove_ToolTipText(EEllipse_ToolTipTextEventHandler A_1) {
            int intIndex;
            int intCount;
            EEllipse_SinkHelper tmpSinkHelper;
            bool lockTaken = false;
            try {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                if ((this.m_aEventSinkHelpers != null)) {
                    intCount = this.m_aEventSinkHelpers.Count;
                    intIndex = 0;
                    if ((0 < intCount)) {
                        do {
                            tmpSinkHelper = ((EEllipse_SinkHelper)(this.m_aEventSinkHelpers[intIndex]));
                            if (((tmpSinkHelper.m_ToolTipTextDelegate != null) 
                                        && ((tmpSinkHelper.m_ToolTipTextDelegate.Equals(A_1) == true)))) {
                                this.m_aEventSinkHelpers.RemoveAt(intIndex);
                                this.m_ConnectionPoint.Unadvise(tmpSinkHelper.m_dwCookie);
                                if ((intCount > 1)) {
                                    break;
                                }
                                Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                                break;
                            }
                            intIndex = (intIndex + 1);
                        }
                        while ((intIndex < intCount));
                    }
                }
            }
            finally {
                if (lockTaken) {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }
        /// <summary>
        /// Attaches a TimeRangeChange handler through its own new sink and cookie on the shared
        /// connection point.
        /// </summary>
        public void add_TimeRangeChange(EEllipse_TimeRangeChangeEventHandler A_1) {
            EEllipse_SinkHelper tmpSinkHelper;
            int dwCookie;
            bool lockTaken = false;
            try {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                if ((this.m_ConnectionPoint == null)) {
                    this.Init();
                }
                tmpSinkHelper = new EEllipse_SinkHelper();
                dwCookie = 0;
                this.m_ConnectionPoint.Advise(tmpSinkHelper, out dwCookie);
                tmpSinkHelper.m_dwCookie = dwCookie;
                tmpSinkHelper.m_TimeRangeChangeDelegate = A_1;
                this.m_aEventSinkHelpers.Add(tmpSinkHelper);
            }
            finally {
                if (lockTaken) {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }
        /// <summary>
        /// Detaches the first sink whose TimeRangeChange delegate equals A_1, and releases the
        /// connection point when that was the only sink left.
        /// </summary>
        public void remove_TimeRangeChange(EEllipse_TimeRangeChangeEventHandler A_1) {
            int intIndex;
            int intCount;
            EEllipse_SinkHelper tmpSinkHelper;
            bool lockTaken = false;
            try {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                if ((this.m_aEventSinkHelpers != null)) {
                    intCount = this.m_aEventSinkHelpers.Count;
                    intIndex = 0;
                    if ((0 < intCount)) {
                        do {
                            tmpSinkHelper = ((EEllipse_SinkHelper)(this.m_aEventSinkHelpers[intIndex]));
                            if (((tmpSinkHelper.m_TimeRangeChangeDelegate != null) 
                                        && ((tmpSinkHelper.m_TimeRangeChangeDelegate.Equals(A_1) == true)))) {
                                this.m_aEventSinkHelpers.RemoveAt(intIndex);
                                this.m_ConnectionPoint.Unadvise(tmpSinkHelper.m_dwCookie);
                                if ((intCount > 1)) {
                                    break;
                                }
                                Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                                break;
                            }
                            intIndex = (intIndex + 1);
                        }
                        while ((intIndex < intCount));
                    }
                }
            }
            finally {
                if (lockTaken) {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }
        /// <summary>
        /// Casts A_1 to IConnectionPointContainer, which throws InvalidCastException if the object
        /// does not support that interface; a null A_1 gets through the cast. No connection point
        /// is looked up here, only on the first add_ call.
        /// </summary>
        public EEllipse_EventProvider(object A_1) {
            // trackResurrection false means the reference is cleared as soon as the object is
            // collected, without waiting for its finalization.
            this.m_wkConnectionPointContainer = new WeakReference(((IConnectionPointContainer)(A_1)), false);
        }
        /// <summary>
        /// Only asks the runtime not to call a finalizer for this object. It neither unadvises
        /// sinks nor releases the connection point; those steps happen only in the remove_ methods.
        /// </summary>
        public void Dispose() {
            GC.SuppressFinalize(this);
        }
    }
}
