/*
 * Reads the notifications client configuration once, at construction, from a JSON string held in
 * an AF attribute found by path on the given PI System, and builds WCF channel factories from the
 * host name in it. The constructor validates and stores both arguments before calling
 * GetConfiguration, which reads them through PISystem and StorePath. The result is kept in
 * _configuration, so later edits to the attribute are not seen by this instance.
 */
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AN.WCF;
using System;
using System.Runtime.Serialization.Json;
using System.Text;
using System.IO;
using System.ServiceModel;

namespace OSIsoft.PINotifications.WCF
{
	class PINotificationsConfigurationStore : IPINotificationConfigurationStore, IANWCFClientConfigurator<IClientToManagerWCFContract>
	{
		private static readonly string DefaultPath = @"\Configuration\OSIsoft\PIANO\Notifications\Service|Configuration"; //System element attribute

		private PISystem _piSystem;

		private ClientConfiguration _configuration;
		private string _storePath;

		public PINotificationsConfigurationStore(PISystem piSystem)
			: this(piSystem, DefaultPath)
		{
		}

		internal PINotificationsConfigurationStore(PISystem piSystem, string storePath)
		{
			if (piSystem == null)
				throw new ArgumentNullException("piSystem");

			if (string.IsNullOrEmpty(storePath))
				throw new ArgumentNullException("storePath");

			_piSystem = piSystem;
			_storePath = storePath;
			_configuration = GetConfiguration();
		}

		public PISystem PISystem
		{
			get { return _piSystem; }
		}

		public string StorePath
		{
			get { return _storePath; }
		}

		public ChannelFactory<IClientToManagerWCFContract> GetChannelFactory()
		{
			// When the host name is null or empty, the configurator returns a factory created
			// without a binding or endpoint.
			return PINotificationsWCFConfigurator.GetChannelFactory(_configuration.HostName);
		}

		private ClientConfiguration GetConfiguration()
		{
			var attribute = AFAttribute.FindAttribute(StorePath, PISystem);
			if (attribute != null)
			{
				// A non-string, null or empty value yields an empty configuration.
				string json = attribute.GetValue().Value as string;
				if (string.IsNullOrEmpty(json))
					return new ClientConfiguration();

				ClientConfiguration configuration = null;
				using (var memStream = new MemoryStream(Encoding.UTF8.GetBytes(json)))
				{
					var serializer = new DataContractJsonSerializer(typeof(ClientConfiguration));
					configuration = serializer.ReadObject(memStream) as ClientConfiguration;
				}

				if (configuration != null)
				{
					// A local-machine name is replaced by the PI System's connection host, fully
					// qualified; any other name is kept as stored.
					configuration.HostName = PINotificationsWCFConfigurator.GetRegisteredHostName(PISystem, configuration.HostName);
					return configuration;
				}
			}

			return new ClientConfiguration();
		}


	}
}
