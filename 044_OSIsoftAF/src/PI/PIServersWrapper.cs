namespace OSIsoft.AF.PI
{
	using System;
	using System.Globalization;
	using System.Reflection;
	using System.Runtime.InteropServices;
	using OSIsoft.AF.Asset.DataReference.Properties;

	/// <summary>
	/// Wrapper for the backdoor interfaces exposed by PISDK
	/// </summary>
	internal static class PIServersWrapper
	{
		#region Internal Functions
		/// <summary>
		/// Get PIServers
		/// </summary>
		/// <param name="pisdk">PISDK</param>
		/// <returns>object of PIServers</returns>
		public static object GetServers(object pisdk)
		{
			string typeName = "PISDK.PIServers";
			object servers = null;
			try
			{
				Type pisdkType = pisdk.GetType();
				BindingFlags bf = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic |
					BindingFlags.GetProperty;
				// Any failure other than a detached COM object, including a null toolkit instance,
				// is reported as the toolkit not being installed.
				servers = pisdkType.InvokeMember("Servers", bf, null,
					pisdk, null, CultureInfo.InvariantCulture);
			}
			catch (InvalidComObjectException)
			{
				throw;
			}
			catch (Exception e)
			{
				throw new NotSupportedException(string.Format(Resources.Culture, Resources.ERR_PISDK_NOT_INSTALLED, typeName), e);
			}
			return servers;
		}

		/// <summary>
		/// Given a server name, return the PISDK server object representing that server.
		/// </summary>
		/// <param name="strPIServer">object of ServerName or item of servers</param>
		/// <returns>if there is no matching server known, an Exception is thrown by PISDK. null is never returned.</returns>
		public static object ResolvePISDKServer(string strPIServer)
		{
			object pisdk = null;
			object pisrv = null;
			object pisrvs = null;
			Type pisdkType = null;

			BindingFlags bf = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic |
				BindingFlags.GetProperty;
			try
			{
				pisdk = PISDKWrapper.GetPISDK();
				pisrvs = GetServers(pisdk);
				pisdkType = pisrvs.GetType();
				// A null or empty name selects the default server.
				if (string.IsNullOrEmpty(strPIServer))
				{
					pisrv = pisdkType.InvokeMember("DefaultServer", bf, null,
						pisrvs, null, CultureInfo.InvariantCulture);
				}
				else
				{
					Type logType = pisdk.GetType();
					// Servers is read as an indexed property with the name as its index, which the
					// documentation says throws when no server matches.
					pisrv = logType.InvokeMember("Servers", bf, null,
						pisdk, new object[] { strPIServer }, CultureInfo.InvariantCulture);
				}
			}
			catch (InvalidComObjectException)
			{
				// Only a COM object detached from its wrapper is retried, once, with a fresh
				// instance; a second failure, or any other exception, propagates.
				pisdk = PISDKWrapper.ResetPISDK();
				if (string.IsNullOrEmpty(strPIServer))
				{
					pisrvs = GetServers(pisdk);
					pisdkType = pisrvs.GetType();
					pisrv = pisdkType.InvokeMember("DefaultServer", bf, null,
						pisrvs, null, CultureInfo.InvariantCulture);
				}
				else
				{
					Type logType = pisdk.GetType();
					pisrv = logType.InvokeMember("Servers", bf, null,
						pisdk, new object[] { strPIServer }, CultureInfo.InvariantCulture);
				}
			}

			return pisrv;
		}
		#endregion
	}
}
