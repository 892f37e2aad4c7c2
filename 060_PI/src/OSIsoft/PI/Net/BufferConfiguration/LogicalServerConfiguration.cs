using System.Collections.Generic;

namespace OSIsoft.PI.Net.BufferConfiguration
{
	/// <summary>
	/// Represents a collective
	/// </summary>
	public class LogicalServerConfiguration
	{
		/// <summary>
		/// Dictionary of all physical servers in the collective
		/// </summary>
		private readonly Dictionary<string, PhysicalServerConfiguration> _physicalServersBufferConfiguration;

		/// <summary>
		/// Creates a logical server configuration
		/// </summary>
		/// <param name="variantTable">The variant table which contains the logical server configuration</param>
		internal unsafe LogicalServerConfiguration(VariantTable variantTable)
		{
			// The native call splits the one table into the collective ID and three nested tables,
			// which are wrapped and disposed here once their contents have been copied into
			// managed objects.
			var server = variantTable.Pointer;
			UnsafeNativeMethods.BufferConfiguration.GetLogicalServerConfig(server, out var collectiveId, out var availPhysicalServers, out var logicalServerParams, out var physicalServerParams);

			CollectiveID = PIString.FromSBytePointer(collectiveId);

			// Everything built inside these using blocks must copy its data out, because the
			// tables are disposed on leaving and nothing may keep their pointers.
			using (var availablePhysicalServers = new VariantTable(availPhysicalServers))
			using (var collectiveParameters = new VariantTable(logicalServerParams))
			using (var physicalServerParameters = new VariantTable(physicalServerParams))
			{
				// Each entry of the available servers table is itself a table, so the cast assumes
				// that shape; the dictionary key comes from VariantTable.ToDictionary, not from
				// ServerID.
				_physicalServersBufferConfiguration = availablePhysicalServers.ToDictionary(value => new PhysicalServerConfiguration((VariantTable) value));
				Parameters = new LogicalServerConfigurationParameterCollection(collectiveParameters);
				// These defaults are separate from the per-server Parameters on each
				// PhysicalServerConfiguration.
				DefaultPhysicalServerConfiguration = new PhysicalServerConfigurationParameterCollection(physicalServerParameters);
			}
		}

		/// <summary>
		/// The collective ID
		/// </summary>
		public string CollectiveID { get; }

		/// <summary>
		/// Physical servers in the collective
		/// </summary>
		public IReadOnlyDictionary<string, PhysicalServerConfiguration> PhysicalServersBufferConfiguration => _physicalServersBufferConfiguration;

		/// <summary>
		/// Provides a API-typed access to all the collective parameters
		/// </summary>
		public LogicalServerConfigurationParameterCollection Parameters { get; }

		/// <summary>
		/// Provides a API-typed access to all the default settings applied to A Physical server in the current collective
		/// </summary>
		public PhysicalServerConfigurationParameterCollection DefaultPhysicalServerConfiguration { get; }
	}
}
