using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Xml;
using OSIsoft.AF.Support;
using OSIsoft.AF.Asset;

namespace OSIsoft.AF
{
	/// <summary>
	/// Returns information for a particular connection to an AF Server.
	///
	/// @par Remarks
	/// This class is not designed to be publicly instantiated.
	/// To get this object use the AFSystem.ConnectionInfo property.
	/// </summary>
	public sealed class AFConnectionInfo
	{
		/// <summary>
		/// Holds no state of its own. Every property reads from and writes to this PISystem.
		/// </summary>
		internal AFConnectionInfo(PISystem system)
		{
			PISystem = system;
		}

		/// <summary>
		/// A null or empty string and "NET.TCP", in any case, both mean Tcp. Other strings must
		/// name an enum member, or Enum.Parse throws.
		/// </summary>
		internal static AFConnectionProtocol GetConnectionProtocol(string protocolString)
		{
			if (string.IsNullOrEmpty(protocolString))
				return AFConnectionProtocol.Tcp;

			if (AFSupport.StringCompare(protocolString, @"NET.TCP", true))
				return AFConnectionProtocol.Tcp;

			return (AFConnectionProtocol)Enum.Parse(typeof(AFConnectionProtocol), protocolString, true);
		}

		/// <summary>
		/// An empty string gives 5457, the documented NET TCP default. Other strings use
		/// XmlConvert, so "abc" throws FormatException.
		/// </summary>
		internal static int GetConnectionPort(string portString, AFConnectionProtocol protocol)
		{
			if (string.IsNullOrEmpty(portString))
				return 5457;

			return XmlConvert.ToInt32(portString);
		}

		/// <summary>
		/// Returns the parent %PI %System (AFSystem).
		/// </summary>
		public PISystem PISystem { get; private set; }

		/// <summary>
		/// Returns the authentication type used by the current connection. If there is no connection, returns an empty string.
		/// </summary>
		public string AuthenticationType
		{
			// Returns an empty string, never null, when there is no connection.
			[DebuggerStepThrough]

			get { return PISystem.AuthenticationType ?? String.Empty; }
		}

		/// <summary>
		/// Returns whether this AFSystem object has an active connection to the AF Server.
		/// </summary>
		public bool IsConnected
		{
			[DebuggerStepThrough]

			get { return PISystem.IsConnectedToRemoteServer; }
		}

		/// <summary>
		/// Server host name/address - intended to be used only as continued support for legacy PI 3.4 connections; use <see cref="AFSystem.Name"/> instead. Designates the name of the local machine by default.
		/// </summary>
		/// <default>'' (Dot => localhost)</default>
		public string Host
		{
			[DebuggerStepThrough]

			get { return AFObject.NonNullString(PISystem.Host); }

			set
			{
				// The value is trimmed before the compare, so " host " equals "host" and changes
				// nothing.
				value = AFSupport.TrimString(value);
				if (Host != value)
				{
					// Events are queued before any check, so the finally block can always release
					// the queue.
					bool hasEventItems = PISystem.EventQueue.InitEventItems();
					try
					{
						// An empty host is rejected only when it differs from the current host.
						if (String.IsNullOrEmpty(value))
							throw new ArgumentNullException("host");

						// Connection settings cannot change while connected.
						if (IsConnected == true)
						{
							throw new InvalidOperationException(OSIsoft.AF.Properties.Resources.ERR_CANNOT_CHANGE_CONNECTIONINFO);
						}

						// The collective check runs before any field is written, so a rejected
						// change leaves the system untouched.
						CheckDefinedByCollective();
						// SetHost also sets the protocol.
						SetHost(value);

						// Save it to the config
						AFConfigSettings.Save(PISystem, AFChangeInfoAction.Updated);

						// The change event is queued after the save and raised in the finally
						// block.
						PISystem.AddChangedEvent(AFChangeAction.Change);
					}
					finally
					{
						PISystem.EventQueue.RaiseEventItems(hasEventItems);
					}
				}
			}
		}

		/// <summary>
		/// Defines the network protocol to be used for communications with Asset Framework (AF) Server.
		/// </summary>
		/// <default> NET.TCP as specified by the AFConnectionProtocol enumeration. </default>
		public AFConnectionProtocol Protocol
		{
			[DebuggerStepThrough]

			get { return PISystem.ConnectionProtocol; }

			set
			{
				// Assigning the current value does nothing, with no save and no event.
				if (Protocol != value)
				{
					bool hasEventItems = PISystem.EventQueue.InitEventItems();
					try
					{
						if (IsConnected == true)
						{
							throw new InvalidOperationException(OSIsoft.AF.Properties.Resources.ERR_CANNOT_CHANGE_CONNECTIONINFO);
						}

						CheckDefinedByCollective();
						// The value is written before the save, so the configuration sees the new
						// protocol.
						PISystem.ConnectionProtocol = value;

						// Save it to the config
						AFConfigSettings.Save(PISystem, AFChangeInfoAction.Updated);

						PISystem.AddChangedEvent(AFChangeAction.Change);
					}
					finally
					{
						PISystem.EventQueue.RaiseEventItems(hasEventItems);
					}
				}
			}
		}

		/// <summary>
		/// The port number to use when connecting to AF Server.
		/// </summary>
		/// <default> The default port number for NET TCP connections is 5457. </default>
		public int Port
		{
			[DebuggerStepThrough]
			get { return PISystem.ConnectionPort; }

			set
			{
				// Assigning the current value does nothing.
				if (Port != value)
				{
					bool hasEventItems = PISystem.EventQueue.InitEventItems();
					try
					{
						// Zero and negatives are rejected except -1. For example, -1 is accepted
						// and 0 and -5 throw.
						if (value <= 0 && value != -1)
							throw new ArgumentOutOfRangeException("Port", value, OSIsoft.AF.Properties.Resources.ERR_INVALID_PORTNUMBER);

						if (IsConnected == true)
						{
							throw new InvalidOperationException(OSIsoft.AF.Properties.Resources.ERR_CANNOT_CHANGE_CONNECTIONINFO);
						}

						CheckDefinedByCollective();
						// The value is written before the save, so the configuration sees the new
						// port.
						PISystem.ConnectionPort = value;

						// Save it to the config
						AFConfigSettings.Save(PISystem, AFChangeInfoAction.Updated);

						PISystem.AddChangedEvent(AFChangeAction.Change);
					}
					finally
					{
						PISystem.EventQueue.RaiseEventItems(hasEventItems);
					}
				}
			}

		}

		/// <summary>
		/// The data archives streaming port number to use when connecting to AF Server.
		/// </summary>
		/// <default>The default port number is 0 meaning the primary data archives is used.</default>
		/// <remarks>
		/// This port is used to form the initial handshake when streaming data from the archives.
		/// </remarks>
		public int StreamedPort
		{
			[DebuggerStepThrough]

			get { return PISystem.ConnectionStreamedPort; }
		}

		/// <summary>
		/// The account name to use when connecting to AF Server. By default, the account name
		/// is blank and the Windows integrated security handshake is used to authenticate the account.
		/// </summary>
		/// <remarks>
		/// The format of the account depends on the authentication type. When the Windows authentication
		/// type is used, the account name is in the form of SecurityName@DomainName. When the username
		/// and password are specified for the Windows authentication type, they should be specified in
		/// this format. When the Basic authentication type is used, the account name should simply be
		/// the username with no @ domain name specfied.
		/// </remarks>
		/// <default>An empty string meaning Windows integrated security.</default>
		public string AccountName
		{
			[DebuggerStepThrough]

			get { return AFObject.NonNullString(PISystem.ConnectionAccountName); }

			set
			{
				// Compares against the non-null form, so assigning null when the name is empty
				// still counts as a change.
				if (AccountName != value)
				{
					bool hasEventItems = PISystem.EventQueue.InitEventItems();
					try
					{
						if (IsConnected == true)
						{
							throw new InvalidOperationException(OSIsoft.AF.Properties.Resources.ERR_CANNOT_CHANGE_CONNECTIONINFO);
						}

						// Or check if the server host is another collective instance so that a system
						// which metadata is defined by another collective can't be changed.
						CheckDefinedByCollective();
						// The value is stored as given, with no trimming, unlike Host.
						PISystem.ConnectionAccountName = value;

						// Save it to the config
						AFConfigSettings.Save(PISystem, AFChangeInfoAction.Updated);

						PISystem.AddChangedEvent(AFChangeAction.Change);
					}
					finally
					{
						PISystem.EventQueue.RaiseEventItems(hasEventItems);
					}
				}
			}
		}

		/// <summary>
		/// The idle timeout value set for the current connection.
		/// </summary>
		/// <remarks>Setting idle timeout is not supported in this release</remarks>
		public TimeSpan IdleTimeout
		{
			[DebuggerStepThrough]
			get { return PISystem.ConnectionIdleTimeout; }
		}

		/// <summary>
		/// The timeout value to use when connecting with the AF Server.
		/// </summary>
		/// <remarks>
		/// A variety of timeout value occur when the server a PISystem object connects to.
		/// For remote servers the most important is the connect timeout. This is the amount
		/// of time the PISystem object will wait after initial establishment of a connection
		/// for the server to return a security/authentication check so the connection can be
		/// completed. Other times on the PISystem object are read and write timeouts. These
		/// are managed by the communications system and are not directly impacted by this
		/// property.
		/// </remarks>
		/// <default>The default value is 30 seconds.</default>
		/// <value>The value may be a range of from 0 to int.MaxValue - 1, int.MaxValue is reserved for infinite timeout</value>
		/// <exception cref="ArgumentOutOfRangeException">Thrown when a timeout out of the allowed range is requested</exception>
		public TimeSpan TimeOut
		{
			[DebuggerStepThrough]

			get { return PISystem.ConnectionTimeout; }

			set
			{
				// Assigning the current value does nothing.
				if (TimeOut != value)
				{
					if (value < TimeSpan.Zero || value.TotalMilliseconds > int.MaxValue)
						throw new ArgumentOutOfRangeException("TimeOut", value.TotalMilliseconds, OSIsoft.AF.Properties.Resources.ERR_TIMEOUT_OUTOFRANGE);

					bool hasEventItems = PISystem.EventQueue.InitEventItems();
					try
					{
						if (IsConnected == true)
						{
							throw new InvalidOperationException(OSIsoft.AF.Properties.Resources.ERR_CANNOT_CHANGE_CONNECTIONINFO);
						}

						CheckDefinedByCollective();
						// The value is written before the save, so the configuration sees the new
						// timeout.
						PISystem.ConnectionTimeout = value;

						// Save it to the config
						AFConfigSettings.Save(PISystem, AFChangeInfoAction.Updated);

						PISystem.AddChangedEvent(AFChangeAction.Change);
					}
					finally
					{
						PISystem.EventQueue.RaiseEventItems(hasEventItems);
					}
				}
			}
		}

		/// <summary>
		/// Static to set AFConnectionPreference for a new AFSystem connection. Singleton Default value of
		/// <see cref="AFConnectionPreference"/> is <see cref="AFConnectionPreference.AssetServices"/>
		/// </summary>
		public static AFConnectionPreference DefaultPreference { get; set; }

		/// <summary>
		/// Gets or sets method this AFSystem uses to communicate with AF Server.
		/// </summary>
		public AFConnectionPreference Preference
		{
			// Unlike the other settings, Preference is not saved to the configuration and raises
			// no event, and it may change while connected.
			[DebuggerStepThrough]
			get { return PISystem.ConnectionPreference; }

			[DebuggerStepThrough]
			set { PISystem.ConnectionPreference = value; }
		}

		/// <summary>
		/// Gets the string representation of AFConnectionInfo.
		/// </summary>
		/// <returns>A string representation of AFConnectionInfo.</returns>
		[DebuggerStepThrough]
		public override string ToString()
		{
			// Each property is read here, so a missing PISystem value appears in its non-null form
			// where a getter provides one.
			return AFSupport.FormatString(OSIsoft.AF.Properties.Resources.FMT_ConnectionInfo,
										  PISystem, Host, Protocol, Port, AccountName, AuthenticationType, TimeOut, IdleTimeout);
		}

		internal bool SetHost(string address)
		{
			// The protocol is set to Tcp whatever the address is.
			AFConnectionProtocol connectionProtocol = AFConnectionProtocol.Tcp;

			if (connectionProtocol != AFConnectionProtocol.Unknown)
				PISystem.ConnectionProtocol = connectionProtocol;

			// The host is written after the protocol, so both are in place before the caller
			// saves.
			PISystem.Host = address;

			return false;
		}

		private void CheckDefinedByCollective()
		{
			// A system whose settings come from a collective cannot be edited directly.
			if (PISystem.Collective != null)
				throw new InvalidOperationException(OSIsoft.AF.Properties.Resources.ERR_PISYSTEM_DEFINED_BY_COLLECTIVE);
		}

	}
}
