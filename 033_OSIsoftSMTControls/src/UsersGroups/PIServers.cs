/*
 * Holds the list of servers serialized under an OSIsoft root element and finds one of them by
 * name.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Xml.Serialization;

namespace OSIsoft.SMT.Controls.UsersGroups
{
    [XmlRoot("OSIsoft")]
    [DebuggerDisplay("Count = {_PIServers.Count}")]
    public class PIServers
    {
        /// <summary>
        /// Starts as an empty list so that lookups work before any deserialization; the setter
        /// replaces it.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        List<PIServer> _PIServers = new List<PIServer>();

        [XmlArray("PIServers")]
        public List<PIServer> PIServerList
        {
            get { return _PIServers; }
            set { _PIServers = value; }
        }

        /// <summary>
        /// Scans in list order ignoring case and returns the first match, so with duplicate names
        /// the later entries are never returned; returns null when none matches.
        /// </summary>
        public PIServer GetPIServer(string PIServerName)
        {
            foreach (PIServer piServer in PIServerList)
            {
                if (String.Compare(piServer.Name, PIServerName, true) == 0)
                {
                    //
                    // Matched!
                    //
                    return piServer;
                }
            }
            return null;
        }
    }
}
