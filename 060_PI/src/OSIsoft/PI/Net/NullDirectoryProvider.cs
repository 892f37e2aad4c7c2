/*
 * An IDirectoryProvider that knows no connections. Lookups return null, TryGetConfiguration
 * reports false with both outputs null, and UpdateService returns the service it was given,
 * unchanged.
 */
using OSIsoft.PI.Configuration;

namespace OSIsoft.PI.Net
{
	internal class NullDirectoryProvider : IDirectoryProvider
	{
		public ConnectionEntity GetConnection(string connectionUid)
		{
			return null;
		}

		public ServiceEntity GetService(ConnectionEntity connection)
		{
			return null;
		}

		public bool TryGetConfiguration(string connectionUid, out ConnectionEntity connectionParameters, out ServiceEntity serviceConfig)
		{
			connectionParameters = null;
			serviceConfig = null;
			return false;
		}

		public ServiceEntity UpdateService(string configName, ServiceEntity service)
		{
			return service;
		}
	}
}
