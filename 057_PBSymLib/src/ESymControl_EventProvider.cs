/*
 * Keeps a weak reference to a COM connection-point container. When Init runs, it asks the
 * container for the connection point that matches a fixed interface ID and starts an empty list of
 * sink helpers. Dispose runs Cleanup and then suppresses finalization.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace PBSymLib
{
    internal sealed partial class ESymControl_EventProvider : ESymControl_Event, IDisposable
    {
        private WeakReference m_wkConnectionPointContainer;
        private ArrayList m_aEventSinkHelpers;
        private IConnectionPoint m_ConnectionPoint;

        private void Init()
        {
            IConnectionPoint connectionPoint = null;
            Guid riid = new Guid(new byte[] { 
                1, 0x2b, 0x94, 0x58, 0xb3, 210, 0xd0, 0x11, 0x8e, 0x33, 0, 170, 0, 0x42, 0x35, 0x54
             });
            ((IConnectionPointContainer) this.m_wkConnectionPointContainer.Target).FindConnectionPoint(ref riid, out connectionPoint);
            this.m_ConnectionPoint = (IConnectionPoint) connectionPoint;
            this.m_aEventSinkHelpers = new ArrayList();
        }

        public ESymControl_EventProvider(object A_1)
        {
            // The weak reference lets the container be collected while this provider is still
            // alive. A non-null argument that does not implement IConnectionPointContainer throws
            // InvalidCastException here.
            this.m_wkConnectionPointContainer = new WeakReference((IConnectionPointContainer) A_1, false);
        }

        public void Dispose()
        {
            this.Cleanup();
            GC.SuppressFinalize(this);
        }
    }
}
