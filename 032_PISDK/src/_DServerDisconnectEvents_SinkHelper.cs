/*
 * Receives the disconnect callback from COM and passes the server object to the stored delegate,
 * doing nothing when none is set. The provider fills in the cookie and delegate after Advise
 * succeeds.
 */
using System.Runtime.InteropServices;

// _DServerDisconnectEvents_SinkHelper sink helper implementation
// _DServerDisconnectEvents_EventProvider 

namespace PISDK
{
    [ClassInterface(ClassInterfaceType.None), TypeLibType(TypeLibTypeFlags.FHidden)]
    sealed public class _DServerDisconnectEvents_SinkHelper : _DServerDisconnectEvents
    {
        public _DServerDisconnectEvents_OnDisconnectEventHandler m_OnDisconnectDelegate;
        public int m_dwCookie;
        public void OnDisconnect(Server serverobj)
        {
            if (m_OnDisconnectDelegate != null) m_OnDisconnectDelegate(serverobj);
        }
        internal _DServerDisconnectEvents_SinkHelper()
        {
            m_dwCookie = 0;
            m_OnDisconnectDelegate = null;
        }
    }
}
