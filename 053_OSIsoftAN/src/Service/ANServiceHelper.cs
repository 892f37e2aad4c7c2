using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using OSIsoft.AF;

namespace OSIsoft.AN.Service
{
    internal static class ANServiceHelper
    {
        internal const string ProcessorExecutableName = "PIAnalysisProcessor.exe";

        internal const string RecalculatorExecutableName = "PIRecalculationProcessor.exe";

        internal const string DefaultInstanceName = @"default";

        private const string ManagerMutexName = @"Global\OnlyOnePIAnalyticsManagerPerMachineMutexGUIDB23CAAA0-B6B7-4E12-A1C9-3B57DE5C2E47" ;

        private static string _hostName = null;

        internal static string GetManagerMutexName()
        {
            return ManagerMutexName;
        }

        internal static string GetPathFromExecutableName(string exeName)
        {
            // Look for the executable in the directory of the current process' main module
            Process currProcess = Process.GetCurrentProcess();
            Debug.Assert(currProcess != null);
            Debug.Assert(currProcess.MainModule != null);
            var currFileInfo = new FileInfo(currProcess.MainModule.FileName);
            // exeName is used as a search pattern in the directory of the running executable.
            // Exactly one match is required; zero or several matches throw FileNotFoundException.
            var files = currFileInfo.Directory.GetFiles(exeName);
            if (files == null || files.Length != 1)
            {
                throw new FileNotFoundException(string.Format("Couldn't not find '{0}'", exeName));
            }

            return files[0].FullName;
        }
        
        /// <summary>
        /// Any lookup failure falls back to returning the input unchanged.
        /// </summary>
        internal static string GetFullMachineName(string name)
        {
            try
            {
                var entry = Dns.GetHostEntry(name);
                if (entry != null)
                {
                    return entry.HostName;
                }
            }
            catch (Exception)
            {
                // Get Host Entry can throw exceptions; since this is a last resort
                // for getting the full name, we don't care about the cause.
            }
            return name;
        }

        internal static string GetFullMachineNameOfAbacusService()
        {
            // Resolved once and cached for the lifetime of the process.
            if (_hostName == null)
            {
                var host = Dns.GetHostName();
                if (string.IsNullOrEmpty(host))
                {
                    host = Environment.MachineName;
                }
                _hostName = GetFullMachineName(host);
            }

            return _hostName;
        }

        internal static bool AreHostNamesEqual(string hostName1, string hostName2)
        {
            // A null name equals only another null.
            return string.Equals(hostName1, hostName2, StringComparison.CurrentCultureIgnoreCase);
        }

        /// <summary>
        /// Determines if the configuration element name refers to the local machine
        /// </summary>
        /// <param name="name">Name to test</param>
        /// <returns>true if local machine configuration</returns>
        internal static bool IsLocalMachineConfiguration(string name) 
        {
            // Only "." after trimming counts as local. A null name throws.
            return AreHostNamesEqual(@".", name.Trim());
        }

        /// <summary>
        /// Gets the local machine host name (if applicable) from the given servername. In some situations
        /// the name can be local and will need to be obtained.
        /// </summary>
        /// <param name="name">Name to test</param>
        /// <returns>If local configuration then the local machine name; server name otherwise</returns>
        internal static string GetRegisteredHostName(Guid piSystemID, string name)
        {
            // If the PI System is not found, the input "." is returned unchanged.
            if (IsLocalMachineConfiguration(name))
            {
                // Get the PI Connection Index
                var piSystems = new PISystems();
                PISystem piSystem = piSystems[piSystemID];
                if (piSystem != null)
                {
                    return GetFullMachineName(piSystem.ConnectionInfo.Host);
                }
            }
            return name;
        }

        /// <summary>
        /// Returns machine name that corresponds to environment abacus service is running in.
        /// </summary>
        /// <param name="configurationElementName">Name to test</param>
        /// <returns>If local machine configuration return connection information Host</returns>
        internal static string GetAFServerName(string configurationElementName)
        {
            // May return null when the local server cannot be resolved.
            if (IsLocalMachineConfiguration(configurationElementName))
            {
                return GetLocalPISystemName();
            }

            return configurationElementName;
        }

        /// <summary>
        /// Gets the local AF System Host. asks for the machine name by DNS. If no name returns null
        /// </summary>
        /// <returns></returns>
        internal static string GetLocalPISystemName()
        {
            // Looks up a PI System named after the DNS host name. Any failure is swallowed and
            // yields null.
            try
            {
                string machineName = Dns.GetHostName();
                var piSystems = new PISystems();
                PISystem localPISystem = piSystems[machineName];
                if (localPISystem != null)
                {
                    return localPISystem.ConnectionInfo.Host;
                }
            }
            catch
            {
                
            }
            return null;
        }
        
        /// <summary>
        /// Compare two collections and give all unique objects independently
        /// </summary>
        /// <typeparam name="T">Collection type</typeparam>
        /// <param name="originalCollection">Original objects</param>
        /// <param name="newCollection">New objects</param>
        /// <param name="itemsAdded">Objects added</param>
        /// <param name="itemsRemoved">Objects Removed</param>
        /// <returns>True if collection has not changed</returns>
        internal static bool CompareCollections<T>(ICollection<T> originalCollection, ICollection<T> newCollection,
            out ICollection<T> itemsAdded, out ICollection<T> itemsRemoved)
        {
            // Uses set semantics with default equality. Example: original {a,b}, new {b,c} gives
            // added {c} and removed {a}, and returns false. Duplicates in the new collection
            // collapse.
            itemsAdded = new HashSet<T>(newCollection);
            itemsRemoved = new List<T>();
            foreach (T item in originalCollection)
            {
                if (!itemsAdded.Remove(item))
                {
                    itemsRemoved.Add(item);
                }
            }

            return itemsAdded.Count == 0 && itemsRemoved.Count == 0;
        }

        /// <summary>
        /// Compare two collections and give all unique objects independently
        /// </summary>
        /// <typeparam name="TKey">Key type</typeparam>
        /// <typeparam name="TAdd">Add value type</typeparam>
        /// <typeparam name="TRemove">Remove value type</typeparam>
        /// <param name="originalCollection">Original objects</param>
        /// <param name="newCollection">New objects</param>
        /// <param name="itemsAdded">Objects added</param>
        /// <param name="itemsRemoved">Objects Removed</param>
        /// <returns>True if collection has not changed</returns>
        internal static bool CompareCollections<TKey, TAdd, TRemove>(IDictionary<TKey, TRemove> originalCollection, IDictionary<TKey, TAdd> newCollection,
            out IDictionary<TKey, TAdd> itemsAdded, out ICollection<TRemove> itemsRemoved)
        {
            // Only keys are compared, so a changed value under an unchanged key is reported as
            // neither added nor removed.
            itemsAdded = new Dictionary<TKey, TAdd>(newCollection);
            itemsRemoved = new List<TRemove>();
            foreach (KeyValuePair<TKey, TRemove> kvp in originalCollection)
            {
                if (!itemsAdded.Remove(kvp.Key))
                {
                    itemsRemoved.Add(kvp.Value);
                }
            }

            return itemsAdded.Count == 0 && itemsRemoved.Count == 0;
        }
    }
}
