using System;
using System.Diagnostics;
using System.Collections.Generic;

using System.Xml.Serialization;

namespace OSIsoft.SMT.Controls.Mappings
{
    /// <summary>
    /// Collection of PIServer objects storing Mappings And Trusts per PIServer instance
    /// </summary>
    [XmlRoot("OSIsoft")]
    [DebuggerDisplay("Count = {_PIServers.Count}")] 
    public class PIServers
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] 
        List<PIServer> _PIServers = new List<PIServer>();
        
        
        public PIServers(){}

        [XmlArray("PIServers")]
        public List<PIServer> PIServerList { get { return _PIServers; } set { _PIServers = value; } }
    }

    /// <summary>
    /// Stores the trusts and identity mappings of a PI Server
    /// </summary>
    [XmlRoot("PIServer")]
    [DebuggerDisplay("Server = {_Name}"), DebuggerStepThrough]
    public class PIServer : PINameDescription
    {
        /// <summary>
        /// Both lists stay null until they are assigned or deserialized. No constructor creates
        /// them.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] 
        List<Trust> _Trusts;
        
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] 
        List<IdentityMapping> _IdentityMappings;

        /// <summary>
        /// Stores the name of the collective this server belongs to, if any.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] 
        string      _Collective = String.Empty;

        public PIServer(){}
        
        /// <summary>
        /// Name is set through the base property. Collective starts as an empty string, not null.
        /// </summary>
        public PIServer(string Name)
        {
            this.Name = Name;
        }

        /// <summary>
        /// Get or set the collective name membership, if any
        /// </summary>
        [XmlAttribute]
        public string Collective
        {
            get { return _Collective; }
            set { _Collective = value; }
        }
        
        /// <summary>
        /// Class exposed as a list
        /// </summary>
        [XmlArray]
        public List<Trust> Trusts
        {
            get { return _Trusts; }
            set { _Trusts = value; }
        }
        
        /// <summary>
        /// Class exposed as a list
        /// </summary>
        [XmlArray]
        public List<IdentityMapping> IdentityMappings
        {
            get { return _IdentityMappings; }
            set { _IdentityMappings = value; }
        }

        /// <summary>
        /// Returns the IdentityMapping object
        /// for the specified PrincipalName, or null
        /// if not found
        /// </summary>
        public IdentityMapping GetMappingByPrincipalName(string PrincipalName)
        {
            if (_IdentityMappings == null)
                return null;
            foreach (IdentityMapping mapping in _IdentityMappings)
            {
                if (String.Compare(mapping.PrincipalName, PrincipalName, true) == 0)
                    return mapping;
            }
            return null;		// didn't find a match
        }

    }
}
