using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace OSIsoft.PI.Net.BufferConfiguration
{
	/// <summary>
	/// Represents a collective
	/// </summary>
	public class LogicalServerInformation
	{
		/// <summary>
		/// Dictionary of all physical servers in the collective
		/// </summary>
		private readonly Dictionary<string, PhysicalServerInformation> _physicalServersBufferConfiguration;

		/// <summary>
		/// Creates a logical server configuration
		/// </summary>
		/// <param name="variantTable">The variant table which contains the logical server configuration</param>
		internal unsafe LogicalServerInformation(VariantTable variantTable)
		{
			// The table is traced before the native call so the input is logged even if the call
			// fails.
			Trace.Write($"{GetType()}: {variantTable}");
			var server = variantTable.Pointer;
			UnsafeNativeMethods.BufferedServerInfo.GetLogicalServer(server, out var collectiveId, out var filePath, out var availPhysicalServers, out var logicalInformation, out var physicalInformation,
				out var collectiveChangeTime, out var updateTime);

			// The native times are taken as ticks and marked UTC; these properties are nullable
			// but are always set here.
			LastCollectiveChangeTime = new DateTime(collectiveChangeTime, DateTimeKind.Utc);
			LastUpdateTime = new DateTime(updateTime, DateTimeKind.Utc);
			CollectiveID = PIString.FromSBytePointer(collectiveId);
			FilePath = PIString.FromSBytePointer(filePath);

			// Same disposal rule as in LogicalServerConfiguration: the nested tables live only for
			// this block, so their data must be copied out.
			using (var availablePhysicalServers = new VariantTable(availPhysicalServers))
			using (var collectiveInformation = new VariantTable(logicalInformation))
			using (var physicalServerInformation = new VariantTable(physicalInformation))
			{
				// Each nested entry is cast to a table and turned into a
				// PhysicalServerInformation, which carries live status as well as parameters.
				_physicalServersBufferConfiguration = availablePhysicalServers.ToDictionary(value => new PhysicalServerInformation((VariantTable) value));
				// The collective and default-server information reuse the configuration parameter
				// collections, so the same sentinel rules apply.
				Parameters = new LogicalServerConfigurationParameterCollection(collectiveInformation);
				DefaultPhysicalServerConfiguration = new PhysicalServerConfigurationParameterCollection(physicalServerInformation);
			}
		}

		/// <summary>
		/// The collective ID
		/// </summary>
		public string CollectiveID { get; }

		/// <summary>
		/// The last collective changed timestamp (time in utc)
		/// </summary>
		public DateTime? LastCollectiveChangeTime { get; }

		/// <summary>
		/// The last update timestamp (time in utc)
		/// </summary>
		public DateTime? LastUpdateTime { get; }

		/// <summary>
		/// The file path used when creating the collective
		/// </summary>
		public string FilePath { get; }

		/// <summary>
		/// Physical servers in the collective
		/// </summary>
		public IReadOnlyDictionary<string, PhysicalServerInformation> PhysicalServersBufferConfiguration => _physicalServersBufferConfiguration;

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
