using System;
using OSIsoft.PI.Configuration;
using OSIsoft.PI.Diagnostics;
using OSIsoft.PI.Resources;

namespace OSIsoft.PI.Net
{
	/// <summary>
	/// Provides management for connections to PI services.  Establish contact pairs from this class.
	/// </summary>
	/// <remarks>
	/// <para>This is the 2.0 connection manager.</para>
	/// <para>The connection manager is the primary object that controls the networking operation of the assembly.  The connection manager does not maintain an instance.  All its properties and methods are static.</para>
	/// <para>Connections are not generally re-established for temporary connection issues.  See <see cref="ConnectionBehavior.Reconnect">Reconnecting</see> for resolving these issues.</para>
	/// </remarks>
	/// <seealso cref="Connection"></seealso>
	/// <seealso cref="ConnectionBehavior"></seealso>
	/// <seealso cref="ConnectionInfo"></seealso>
	public class ConnectionManager
	{
		/// <summary>
		/// Gets/sets your application's name. This name will be visible to PI Data Archive operators.
		/// </summary>
		/// <returns>The application name being reported by the API to the PI systems to which it is connecting.</returns>
		/// <remarks><para>This property will be used only upon instantiation of connections to PI Data Archive version 3.4.425 and higher.</para>
		/// <para>If this value is not set, the API will attempt to determine the name of your executable.</para></remarks>
		public static string ApplicationName
		{
			// Reads straight through to the session manager singleton, so the value is shared by
			// every connection the process opens.
			get
			{ return SessionManager.Instance.ApplicationName; }
			// Setting this does not touch connections already open; the name is only sent when a
			// connection is created.
			set
			{ SessionManager.Instance.ApplicationName = value; }
		}

		/// <summary>
		/// Sets an application ID to be associated with all connections immediately and in the future. This can be used to alter permissions on a PI Data Archive for users of your application. This value is registered with PI Data Archive.
		/// </summary>
		/// <param name="applicationID">The application ID to be passed to PI Data Archive version 3.4.425 and higher. If you are working with PI Data Archive prior to version 3.4.370, TS-PI-EV-00004 will be exported when OpenEvent is called.</param>
		/// <seealso cref="SessionManager.AddApplicationID(Guid)"/> 
		[Obsolete("This method has been deprecated. Considering using SessionManager.AddApplicationID(Guid applicationID) instead")]
		public static void AddApplicationID(string applicationID)
		{
			// Guid.TryParse accepts the usual formatted forms; null, empty or malformed text fails
			// here instead of reaching the session manager.
			if (!Guid.TryParse(applicationID, out var guid))
			{
				// The second argument names the parameter, so callers see which argument was
				// rejected.
				throw new ArgumentException("Invalid application Guid: " + applicationID, "applicationID");
			}
			// Delegates to the Guid overload so both entry points register the ID the same way.
			AddApplicationID(guid);
		}

		/// <summary>
		/// Sets an application ID to be associated with all connections immediately and in the future. This can be used to alter permissions on a PI Data Archive for users of your application. This value is registered with PI Data Archive.
		/// </summary>
		/// <param name="applicationID">The application ID to be passed to PI Data Archive version 3.4.425 and higher. If you are working with PI Data Archive prior to version 3.4.370, TS-PI-EV-00004 will be exported when OpenEvent is called.</param>
		public static void AddApplicationID(Guid applicationID)
		{
			// Registration is held by the session manager, which lets the ID apply to connections
			// opened later as well as current ones.
			SessionManager.AddApplicationID(applicationID);
		}
	}
}
