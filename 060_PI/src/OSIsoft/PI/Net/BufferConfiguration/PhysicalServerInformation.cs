using System;
using System.Collections.Generic;
using System.Linq;
using OSIsoft.PI.Resources;

namespace OSIsoft.PI.Net.BufferConfiguration
{
	/// <summary>
	/// Represents a physical server configuration
	/// </summary>
	public class PhysicalServerInformation
	{
		/// <summary>
		/// Buffered servers
		/// </summary>
		private readonly List<string> _bufferedServerList;

		/// <summary>
		/// IP Addresses
		/// </summary>
		private readonly List<string> _ipAddresses;

		/// <summary>
		/// Creates a physical server configuration
		/// </summary>
		/// <param name="variantTable">The variant table which contains the physical server configuration</param>
		internal unsafe PhysicalServerInformation(VariantTable variantTable)
		{
			var server = variantTable.Pointer;
			// All string outputs are native pointers; only guid is wrapped in a disposable
			// PIString here, and the others are converted with FromSBytePointer.
			UnsafeNativeMethods.BufferedServerInfo.GetPhysicalServer(server, out var name, out var id, out var fqdn, out var guid, out var queuePath, out var ipAddresses, out var bufferedServers, out var parameters, out var networkPath,
				out var version);

			ServerName = PIString.FromSBytePointer(name);
			ServerID = PIString.FromSBytePointer(id);
			ServerFqdn = PIString.FromSBytePointer(fqdn);
			ServerNetworkPath = PIString.FromSBytePointer(networkPath);
			QueuePath = PIString.FromSBytePointer(queuePath);

			// An unparseable GUID string yields null rather than an exception, and the using block
			// disposes the native string.
			using (var piGuid = new PIString(guid))
			{
				var pGuid = piGuid.ToString();
				Guid = System.Guid.TryParse(pGuid, out var guidd) ? guidd : (Guid?) null;
			}

			using (var ips = new VariantArray(ipAddresses))
			using (var bufSrvs = new VariantArray(bufferedServers))
			using (var parameterTable = new VariantTable(parameters))
			{
				// Empty arrays become null rather than an empty list, so IPAddresses and
				// BufferedServerList can be null.
				_ipAddresses = ips.Count != 0 ? ips.AsStrings().ToList() : null;
				_bufferedServerList = bufSrvs.Count != 0 ? bufSrvs.AsStrings().ToList() : null;
				// The parameter table follows the same sentinel rules as the configuration
				// parameters.
				Parameters = new PhysicalServerConfigurationParameterCollection(parameterTable);
			}

			var pVersion = PIString.FromSBytePointer(version);
			// A version string that does not parse, such as an empty one, leaves ServerVersion
			// null.
			ServerVersion = Version.TryParse(pVersion, out var vver) ? vver : null;
		}

		/// <summary>
		/// The computer name as reported by the <see cref="System.Net.Dns.GetHostName()"></see> API
		/// </summary>
		/// <remarks>This value includes neither the trailing dot nor domain / FODN. To get the full name include the ServerFQDN.</remarks>
		public string ServerName { get; }

		/// <summary>
		/// The data server instance ID (guid)
		/// </summary>
		public string ServerID { get; }

		/// <summary>
		/// The data server FQDN or NULL if there isn't one.
		/// </summary>
		public string ServerFqdn { get; }

		/// <summary>
		/// The data server's network path or NULL if there isn't one.
		/// </summary>
		public string ServerNetworkPath { get; }

		/// <summary>
		/// The API version running on the server or NULL if it was unable to determine it.
		/// </summary>
		public Version ServerVersion { get; }

		/// <summary>
		/// The IP addresses of the data server.
		/// </summary>
		public IReadOnlyCollection<string> IPAddresses => _ipAddresses;

		/// <summary>
		/// The formatted list of all buffers on the server or NULL if there aren't any buffers.
		/// </summary>
		/// <remarks>It is formatted as: "&lt;SmtID1&gt;:&lt;status1&gt;:&lt;no. of queued events1&gt;;&lt;SmtID2&gt;:&lt;status2&gt;:&lt;no. of queued events2&gt;;...So "SmtID1" has status "status1" and "n" queued events. "status1" is a decimal number with this meaning: 0 = unknown, 1 = idle, 2 = busy, 3 = connecting (buffer wakeup), 4 = disconnecting (buffer suspend).</remarks>
		public IReadOnlyCollection<string> BufferedServerList => _bufferedServerList;

		/// <summary>
		/// The local path to the queue directory
		/// </summary>
		public string QueuePath { get; }

		/// <summary>
		/// The server GUID as specified in the configuration file, or NULL if it could not be parsed.
		/// </summary>
		public Guid? Guid { get; }

		/// <inheritdoc cref="PhysicalServerConfiguration.Parameters"></inheritdoc>
		public PhysicalServerConfigurationParameterCollection Parameters { get; }
	}
}
