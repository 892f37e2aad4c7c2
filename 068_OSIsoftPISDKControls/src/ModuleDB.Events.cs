using System;
using PISDK;

namespace OSIsoft.PISDK.Controls
{
    partial class ModuleDB
    {
        /// <summary>
        /// True for a secondary member of a collective (its module database takes no writes). The
        /// server is given, or else found by its name.
        /// </summary>
        public bool isSecondaryNode(Server membServer, string servName)
        {
            try
            {
                Server srv = membServer;
                if (srv == null && !String.IsNullOrEmpty(servName))
                    srv = piSDK.getOpenServer(servName);
                if (srv == null)
                    return false;
                IPICollective coll = (IPICollective)srv;
                return coll.IsCollectiveMember && coll.ConnectedMemberType == pisdkCollectiveNodeType.cntSecondary;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// A change reported by a server's module-database event pipe: the tree nodes of the module
        /// it names are refreshed. The same module reported again within a second is refreshed once.
        /// </summary>
        public void handleDBEvent(PIEventObject evt, Server piServer)
        {
            if (IsDisposed || evt == null || piServer == null)
                return;
            try
            {
                PIModule mod = evt.EventData as PIModule;
                if (mod == null)
                    return;
                string uid = mod.UniqueID + "_" + piServer.ServerID;
                long now = Environment.TickCount;
                if (uid == lastEvtModule && now - lastEvtTickCount < 1000)
                    return;
                lastEvtModule = uid;
                lastEvtTickCount = now;
                KeyItem ki = instData.getUIDMap().getItem(uid);
                if (ki != null)
                    ki.updateNodes(true, null, lastQD, true);
            }
            catch (Exception e)
            {
                reportError(e, "ModuleDB", "handleDBEvent");
            }
        }
    }
}
