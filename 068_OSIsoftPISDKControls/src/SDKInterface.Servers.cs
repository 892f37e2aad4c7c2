using System;

namespace OSIsoft.PISDK.Controls
{
	using PISDK = global::PISDK;
	using PITimeServer = global::PITimeServer;

	internal partial class SDKInterface {
		/// <summary>
		/// The server of a tree root, connected (through the login of the controls when it is not),
		/// added to the servers whose module databases the tree follows, given the query date, and
		/// with its event pipe subscribed when asked for. A root "collective\member" opens the
		/// collective.
		/// </summary>
		public PISDK.Server Open(string serverName, bool subscribe, PITimeServer.PITime queryDate) {
			PISDK.Server srv = getOpenServer(serverName);
			if (!definedServers.Contains(serverName)) {
				definedServers.Add(serverName);
				serverIDs.Add(srv.ServerID);
			}
			if (queryDate != null)
				setMDBQueryDate(queryDate);
			if (subscribe)
				initEvents();
			return srv;
		}

		/// <summary>
		/// The connected server of a name kept in definedServers.
		/// </summary>
		public PISDK.Server getOpenServer(string serverName) {
			string name = serverName;
			if (Utility.isMemberServer(name))
				name = name.Substring(0, name.LastIndexOf('\\'));
			PISDK.Server srv = piSDK.Servers[name];
			if (!srv.Connected)
				srv = new Connections().Login(srv);
			return srv;
		}
	}
}
