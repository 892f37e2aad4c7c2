using OSIsoft.AN.WCF;
using OSIsoft.AF;

namespace OSIsoft.AN.Service
{
    /// <summary>
    /// A Host that is registered with the AF Server's Analysis Service Configuration.
    /// </summary>
    public sealed class ANRegisteredHostConfiguration : ANNotifyPropertyChanged
    {
        /// <summary>
        /// Wraps a registered host name, adding the system lead-in when read.
        /// </summary>
        private ANServiceConfigurationManager _serviceConfiguration;
        private string _hostName;

        internal ANRegisteredHostConfiguration(
            ANServiceConfigurationManager serviceConfiguration, 
            string hostName)
        {
            _serviceConfiguration = serviceConfiguration;
            _hostName = hostName;
        }

        internal ANRegisteredHostConfiguration(
            ANServiceConfigurationManager serviceConfiguration, 
            ANRegisteredHostDataContract data)
        {
            _serviceConfiguration = serviceConfiguration;
            _hostName = data.HostName;
        }

        /// <summary>
        /// The fully-qualified host name, including the PI System lead in.
        /// Because registered host names cannot be edited, we use the real HostName 
        /// on the update.
        /// </summary>
        public string HostName
        {
            get
            {
                // The getter returns the name with the lead-in, while _hostName and Serialize hold
                // the bare name; setting HostName with the getter's value would add the lead-in
                // twice.
                return ANServiceHelper.GetRegisteredHostName(_serviceConfiguration.PISystemID, _hostName);
            }
            internal set { _hostName = value; }
        }
        internal ANServiceConfigurationManager ServiceConfiguration
        {
            get { return _serviceConfiguration; }
        }

        /// <summary>
        /// Returns a string that represents the current object: the Host Name.
        /// </summary>
        /// <returns>
        ///   A string that represents the current object.
        /// </returns>
        public override string ToString()
        {
            return HostName;
        }

        /// <summary>
        /// Sends the stored name, not the decorated HostName.
        /// </summary>
        internal ANRegisteredHostDataContract Serialize()
        {
            return new ANRegisteredHostDataContract
            {
                HostName = _hostName
            };
        }
    }
}
