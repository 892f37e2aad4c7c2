using System.Collections.Generic;
using System.Linq;
using OSIsoft.PI.Resources;

namespace OSIsoft.PI.Net.BufferConfiguration
{
	/// <summary>
	/// Represents a physical server configuration
	/// </summary>
	public class PhysicalServerConfiguration
	{
		/// <summary>
		/// Buffered servers
		/// </summary>
		private readonly List<string> _bufferedServers;

		/// <summary>
		/// Creates a physical server configuration
		/// </summary>
		/// <param name="variantTable">The variant table which contains the physical server configuration</param>
		internal unsafe PhysicalServerConfiguration(VariantTable variantTable)
		{
			var server = variantTable.Pointer;
			// Returns the server ID, the list of buffered server names and that server's own
			// parameter table.
			UnsafeNativeMethods.BufferConfiguration.GetPhysicalServerConfig(server, out var serverId, out var bufferedServers, out var parameters);

			ServerID = PIString.FromSBytePointer(serverId);

			using (var variantArray = new VariantArray(bufferedServers))
			using (var parameterTable = new VariantTable(parameters))
			{
				// ToList copies the strings before the array is disposed; unlike
				// PhysicalServerInformation, an empty array gives an empty list here, not null.
				_bufferedServers = variantArray.AsStrings().ToList();
				Parameters = new PhysicalServerConfigurationParameterCollection(parameterTable);
			}
		}

		/// <summary>
		/// The server ID
		/// </summary>
		public string ServerID { get; }

		/// <summary>
		/// Provides a API-typed access to all the physical server parameters
		/// </summary>
		public PhysicalServerConfigurationParameterCollection Parameters { get; }

		/// <summary>
		/// Provides a list of buffered servers
		/// </summary>
		public IReadOnlyCollection<string> BufferedServers => _bufferedServers;
	}
}
