using System.Collections.Generic;

namespace OSIsoft.AN.Service
{
    /// <summary>
    /// Collection of RegisteredHostConfiguration objects. These objects compose the "processors"
    /// and do not differentiate between calculation and recalculation processors
    /// </summary>
    public sealed class ANRegisteredHostCollection: ANObservableCollection<ANRegisteredHostConfiguration>
    {
        private readonly ANServiceConfigurationManager _serviceConfig;
        
        /// <summary>
        /// ANRegisteredHostCollection constructor
        /// </summary>
        /// <param name="serviceConfig">ANServiceConfigurationManager instance</param>
        /// <param name="listToWrap">List of hosts to add to this collection</param>
        internal ANRegisteredHostCollection(ANServiceConfigurationManager serviceConfig, List<ANRegisteredHostConfiguration> listToWrap)
            : base(listToWrap, false, false)
        {
            _serviceConfig = serviceConfig;
        }

        /// <summary>
        /// Get the RegisteredHostConfiguration for the specified index
        /// </summary>
        /// <param name="index">Index</param>
        /// <returns>RegisteredHostConfiguration</returns>
        public ANRegisteredHostConfiguration this[int index]
        {
            get { return base[index]; }
        }

        /// <summary>
        /// Get registered host configurations with specified host name. The order of these
        /// hosts will determine which processor is tried first when trying to assign an analysis.
        /// </summary>
        /// <param name="hostName">Name of the host</param>
        /// <returns>RegisteredHostConfiguration</returns>
        public ANRegisteredHostConfiguration this[string hostName]
        {
            get
            {
                // The first match wins. Names compare case-insensitively using the current
                // culture.
                for (int i = 0; i < Count; ++i)
                {
                    if (ANServiceHelper.AreHostNamesEqual(this[i].HostName, hostName))
                    {
                        return this[i];
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Get RegisteredHostConfiguration index with given host name
        /// </summary>
        /// <param name="hostName">Host name to look for</param>
        /// <returns>Index of the RegisteredHostConfiguration</returns>
        public int IndexOf(string hostName)
        {
            for (int i = 0; i < Count; ++i)
            {
                if (ANServiceHelper.AreHostNamesEqual(this[i].HostName, hostName))
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Checks this collection to see if given host name is found
        /// </summary>
        /// <param name="hostName">Host name to look for</param>
        /// <returns>True if the RegisteredHostConfiguration exists</returns>
        public bool Contains(string hostName)
        {
            return !(IndexOf(hostName) == -1);
        }

        /// <summary>
        /// Index 0 is the main host. An existing entry there is replaced in place rather than
        /// shifted, so the other hosts keep their order. On an empty collection the new host
        /// becomes the only entry.
        /// </summary>
        public ANRegisteredHostConfiguration SetMainHost(string hostName)
        {
            var registeredConfig = new ANRegisteredHostConfiguration(_serviceConfig, hostName);

            if (Count == 0)
            {
                Add(registeredConfig);
            }
            else
            {
                base[0] = registeredConfig;
            }

            return registeredConfig;
        }
        
        /// <summary>
        /// Removes only the main host. Later hosts shift up, so the former second host becomes the
        /// main one. Does nothing when the collection is empty.
        /// </summary>
        public void RemoveRegisteredHost()
        {
            if (Count > 0)
            {
                RemoveAt(0);
            }
        }
    }
}
