using OSIsoft.AF;
using OSIsoft.AN.Service;
using System;
using System.Net.Sockets;
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace OSIsoft.PINotifications.WCF
{
	class PINotificationsWCFConfigurator
	{
		#region Constants

		private const int NotificationsServicePort = 5468;
		/// <summary>
		/// 20,000,000 bytes, the largest reply the binding will accept.
		/// </summary>
		private const int MaxMessageSize = 20 * 1000 * 1000;

		private const string NotificationsServicePath = "PINotificationsService";

		private static readonly string TcpBaseAddressFormat = "net.tcp://{0}:{1}";

		private static readonly string TcpRelativeAddress = "/Notifications/";

		#endregion Constants


		public static ChannelFactory<IClientToManagerWCFContract> GetChannelFactory(string hostName)
		{
			ChannelFactory<IClientToManagerWCFContract> channelFactory;

			// Without a host there is no address to build, so the factory is left unconfigured.
			if (!string.IsNullOrEmpty(hostName))
			{
				string notificationsServiceAddress = GetNotificationsServiceAddress(hostName);

				NetTcpBinding netTcpBinding = new NetTcpBinding(SecurityMode.Transport);
				netTcpBinding.MaxReceivedMessageSize = MaxMessageSize;

				// The empty SPN identity is what the client expects the service to present under
				// transport security.
				EndpointAddress endpoint = new EndpointAddress(new Uri(notificationsServiceAddress), EndpointIdentity.CreateSpnIdentity(String.Empty));
				channelFactory = new ChannelFactory<IClientToManagerWCFContract>(netTcpBinding, endpoint);
			}
			else
			{
				channelFactory = new ChannelFactory<IClientToManagerWCFContract>();
			}

			return channelFactory;
		}

		public static string GetRegisteredHostName(PISystem pisystem, string name)
		{
			// Only local machine configurations are resolved, and only when a system is given; any
			// other name is returned unchanged.
			if (ANServiceHelper.IsLocalMachineConfiguration(name) && pisystem != null)
			{
				// For the local machine, resolve the registered name
				string registeredName = pisystem.ConnectionInfo.Host;
				return ANServiceHelper.GetFullMachineName(registeredName);
			}
			else
			{
				return name;
			}
		}

		/// <summary>
		/// Returns the machine name on which the WCF listener(s) exists
		/// </summary>
		public static string GetFullMachineNameOfService()
		{
			string hostName = System.Net.Dns.GetHostName();
			// Falls back to the machine name when DNS gives nothing.
			if (string.IsNullOrEmpty(hostName))
			{
				hostName = Environment.MachineName;
			}

			hostName = ANServiceHelper.GetFullMachineName(hostName);

			return hostName;
		}

		/// <summary>
		/// Returns string containing Base Address of the Notifications service
		/// Clients provide a hostName and with a known port provide the base address of the notifications host.
		/// </summary>
		private static string GetNotificationsBaseAddress(string hostName)
		{
			return String.Format(TcpBaseAddressFormat, hostName, NotificationsServicePort);
		}

		/// <summary>
		/// Returns string containing a base URI + the notification service name appended
		/// </summary>
		private static string GetNotificationsServiceAddress(string hostName)
		{
			return GetNotificationsBaseAddress(hostName) + TcpRelativeAddress + NotificationsServicePath;
		}

		public static string GetAFServerName(string configurationElementName)
		{
			if (ANServiceHelper.IsLocalMachineConfiguration(configurationElementName))
			{
				// A socket failure during the DNS lookup falls back to the machine name instead of
				// propagating.
				try
				{
					return System.Net.Dns.GetHostName();
				}
				catch (SocketException)
				{ }

				return Environment.MachineName;
			}

			return configurationElementName;
		}
	}
}
