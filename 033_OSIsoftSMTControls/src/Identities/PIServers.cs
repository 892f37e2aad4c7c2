/*
 * Models PI servers and their identities for XML serialization, and keeps each server's identity
 * list in step with the server's identity table. Every server operation goes through the private
 * Dispatch method. Dispatch sends a three-element request made of a table id, an operation code
 * and a NamedValues argument through the connection's RPCInvoke, and returns the first result
 * element as NamedValues. The static methods on Identities create, read, edit, rename and delete
 * single identities. The instance methods Add, Remove and Rename change the server first and then
 * the local list. A PIServer fills its Identities lazily on first read. Every COMException from
 * the server is rethrown as one of the identity exception types, and lists are kept sorted by
 * case-insensitive name.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Collections.Generic;
using System.Collections;
using System.Xml.Serialization;
using PISDK;
using PISDKCommon;


namespace OSIsoft.SMT.Controls.Identities
{
    #region PIServers
    /// <summary>
    /// Root object for XML serialization, holding the servers under a PIServers array element.
    /// </summary>
    [XmlRoot("OSIsoft")]
    [DebuggerDisplay("Count = {_PIServers.Count}")] 
    public class PIServers
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] 
        List<PIServer> _PIServers = new List<PIServer>();
        
        
        public PIServers(){}

        /// <summary>
        /// Collection of PIServer objects
        /// </summary>
        [XmlArray("PIServers")]
        public List<PIServer> PIServerList { get { return _PIServers; } set { _PIServers = value; } }

        /// <summary>
        /// Get PIServer from PIServersCollection
        /// </summary>
        /// <param name="PIServerName">The name of the PIServer to search for</param>
        /// <returns>the PIServer object. Null if not founfd.</returns>
        public PIServer GetPIServer(string PIServerName)
        {
            // The match ignores case, and the first match wins.
            foreach (PIServer piSrv in PIServerList)
            {
                if (String.Compare(piSrv.Name, PIServerName, true) == 0)
                {
                    return piSrv;
                }
            }
            return null;        // didn't find a match
        }
        static PINameComparer _piNameComparer = new PINameComparer();
    }

    #endregion

    #region PIServer
    /// <summary>
    /// Stores the identities of a PI Server
    /// </summary>
    [XmlRoot("PIServer")]
    [DebuggerDisplay("Server = {_Name}"), DebuggerStepThrough]
    public class PIServer : PINameDescription
    {
        /// <summary>
        /// Stays null until the constructor taking a connection runs, the setter is used, or the
        /// Identities getter creates it.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        Identities _Identities;
        
        /// <summary>
        /// The PI SDK server connection.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] 
        PISDK.Server _PISDKServer;

        /// <summary>
        /// Stores the name of the collective this server belongs to, if any.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] 
        string      _Collective = String.Empty;

        /// <summary>
        /// Needed by XmlSerializer. _PISDKServer stays null here, so reading Identities while
        /// _Identities is unset makes the Identities constructor throw ArgumentNullException.
        /// </summary>
        public PIServer() { }
        
        /// <summary>
        /// Creates an empty identity list bound to this server. Nothing is fetched from the server
        /// until Identities.Refresh runs.
        /// </summary>
        public PIServer(PISDK.Server PISDKServer):base(PISDKServer.Name)
        {
            _PISDKServer = PISDKServer;
            _Identities = new Identities(this);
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
        /// Collection of Identities
        /// </summary>
        [XmlArray]
        public Identities Identities
        {
            // On the first read the list is created and filled from the server. After that the
            // cached list is returned, so server-side changes show only after an explicit Refresh.
            get
            {
                if (_Identities == null)
                {
                    _Identities = new Identities(this);
                    _Identities.Refresh();
                }
                return _Identities;
            }
            // Assigning a list does not change that list's PIServer parent.
            set { _Identities = value; }
        }
        
        /// <summary>
        /// The live connection is excluded from XML and must be set again after deserialization
        /// before any server call.
        /// </summary>
        [XmlIgnore]
        public PISDK.Server PISDKServer
        {
            get { return _PISDKServer; }
            set { _PISDKServer = value; }
        }
    }
    #endregion
    
    #region Identities
    /// <summary>
    /// Identities is a list of the identities on one server. The instance methods send each change
    /// to the server through the static methods before they touch the local list.
    /// </summary>
    public class Identities : List<Identity>
    {
        /// <summary>
        /// Sent as the first element of every Dispatch request.
        /// </summary>
        private const int IdentityTableId = 13;
        /// <summary>
        /// Sent as the DispRFlags value when a single identity is listed.
        /// </summary>
        private const int IdentityListFlags = 16;

        /// <summary>
        /// _Parent stays null here, so Add, Remove, Rename and Refresh fail until PIServer is
        /// assigned.
        /// </summary>
        public Identities(){}
        
        private PIServer _Parent;
        public PIServer PIServer             {get{return _Parent;} set{_Parent = value;}}

        /// <summary>
        /// Parent must already hold a connection. A null Parent raises NullReferenceException on
        /// the first line.
        /// </summary>
        public Identities(PIServer Parent)
        {
            _Parent = Parent;
            
            if (_Parent.PISDKServer == null)
                throw new ArgumentNullException("PISDKServer");
        }

        /// <summary>
        /// The new PIServer builds its own separate Identities instance, so this list is not the
        /// one its parent exposes.
        /// </summary>
        public Identities(PISDK.Server PISDKServer)
        {
            _Parent = new PIServer(PISDKServer);
            
            if (PISDKServer == null)
                throw new ArgumentNullException("PISDKServer");
        }

        /// <summary>
        /// The object added is the server's re-read copy, not item, so fields the server assigns,
        /// such as ID, are filled in. If creation fails, IdentityCreateException propagates and the
        /// list is unchanged. The list is re-sorted after each add.
        /// </summary>
        public Identity Add(Identity item)
        {
            Identity serverItem = Identities.CreateIdentity(_Parent.PISDKServer, item);
            base.Add(serverItem);
            base.Sort(_piNameComparer);
            return serverItem;
        }
        /// <summary>
        /// The server delete runs first. If it fails, IdentityDeleteException propagates and the
        /// local list keeps the item. The return value reports only whether item was found in the
        /// local list.
        /// </summary>
        public bool Remove(Identity item)
        {
            Identities.RemoveIdentity(_Parent.PISDKServer, item.Name);
            return base.Remove(item);
        }
        /// <summary>
        /// The server rename runs first. Then the passed object's Name changes in place. The list
        /// is not re-sorted, so its order can drift from name order.
        /// </summary>
        public Identity Rename(Identity ExistingIdentity, string NewIdentityName)
        {
            Identities.RenameIdentity(_Parent.PISDKServer, ExistingIdentity.Name, NewIdentityName);
            ExistingIdentity.Name = NewIdentityName;
            return ExistingIdentity;
        }

        /// <summary>
        /// The call is synchronous because the async status passed is null. Any COMException from
        /// RPCInvoke reaches the callers, which wrap it in their own exception type.
        /// </summary>
        static NamedValues Dispatch(
                                    PISDK.Server PIServer, 
                                    TableOperation tableOperation, 
                                    NamedValues Input
                                    )
        {
            PISDKCommon.PIAsynchStatus objPIAsynchStatus = null;
            // The server connection object is cast to its dispatch interface to reach RPCInvoke.
            PISDK.IPIDispatch piDispatch = (PISDK.IPIDispatch)PIServer;

            string  dispKey = "piptss";              // dispatch key
            string  dispCmd = "PIGTDispatch";        // RPC function to invoke
            int     ioCount = 1;                     // always at least one item in ioArray
            int     reserved = 0;                    // always 0
            Array   ioArray = null;    
            Array   resultErr = null;                // list of error codes and value

            // The element order is fixed: table id at 0, operation code at 1, NamedValues argument
            // at 2.
            ioArray = new Object[3];
            ioArray.SetValue(IdentityTableId, 0);
            ioArray.SetValue(((int)tableOperation), 1);
            ioArray.SetValue(Input, 2);
            
            try
            {
                piDispatch.RPCInvoke(dispKey, ioCount, reserved,
                                    dispCmd, ref ioArray, out resultErr, objPIAsynchStatus);
            }
            finally
            {
                piDispatch      = null;
                objPIAsynchStatus   = null;
            }

            // The reply's first element is taken as the NamedValues result. The methods that do
            // not read a result ignore it.
            return (NamedValues)resultErr.GetValue(0);
        }

        /// <summary>
        /// Converts the boolean properties back into the flag mask that GetIdentity decodes.
        /// Mapable, Trustable and AllowExplicitLogin are inverted into their Disabled bits. For
        /// example, Disabled = true, Trustable = false and the rest left permissive gives Disabled
        /// | TrustDisabled. ID, Type and InvalidFlags are not sent.
        /// </summary>
        private static PISDKCommon.NamedValues PopulateNamedValuesFromIdentity(Identity value)
        {
            // build namedvalues for new identity
            PISDKCommon.NamedValues nv = new NamedValuesClass();

            object o = value.Name;
            nv.Add("DispRName", ref o);

            o = value.Description;
            nv.Add("Desc", ref o);

            IdentityFlags flags = IdentityFlags.None;

            if (value.Disabled)
                flags |= IdentityFlags.Disabled;

            if (!value.Mapable)
                flags |= IdentityFlags.MappingDisabled;

            if (!value.Trustable)
                flags |= IdentityFlags.TrustDisabled;

            if (value.NoDelete)
                flags |= IdentityFlags.NoDelete;

            if (!value.AllowExplicitLogin)
                flags |= IdentityFlags.ExplicitDisabled;

            o = (int)flags;
            nv.Add("Flags", ref o);
            return nv;
        }

        #region Public Methods
        /// <summary>
        /// Clearing comes first, so if the search fails the list is left empty and
        /// IdentityRetrievalException is thrown. Each name found triggers its own GetIdentity call,
        /// which is one more server round trip per identity.
        /// </summary>
        public void Refresh()
        {
            Clear();

            PISDKCommon.NamedValues nv = new NamedValuesClass();

            object o = "*";
            nv.Add("DispRName", ref o);

            PISDKCommon.NamedValues resultNV = null;

            try
            {
                resultNV = Dispatch(_Parent.PISDKServer, TableOperation.Search, nv);
            }

            catch (System.Runtime.InteropServices.COMException comEx)
            {
                throw new IdentityRetrievalException(
                    string.Format("Error retrieving identity list from server '{0}'.", _Parent.PISDKServer.Name), comEx);
            }

            // Only the entry names are used, and each one is taken as an identity name to look up.
            foreach (PISDKCommon.NamedValue o1 in resultNV)
            {
                base.Add(Identities.GetIdentity(_Parent.PISDKServer, o1.Name));
            }

            base.Sort(_piNameComparer);
        }

        /// <summary>
        /// Retrieve an identity from the PI Server
        /// </summary>
        public static Identity GetIdentity(PISDK.Server PIServer, string IdentityName)
        {
            // Name comes from the argument, not from the reply. Reply keys are matched in two
            // spellings each, and unknown keys are ignored, so any field the reply lacks keeps its
            // default.
            PISDKCommon.NamedValues nv = new NamedValuesClass();

            object o = IdentityName;
            nv.Add("DispRName", ref o);

            int op = IdentityListFlags;
            o = op;
            nv.Add("DispRFlags", ref o);

            PISDKCommon.NamedValues resultNV = null;

            try
            {
                resultNV = Dispatch(PIServer, TableOperation.List, nv);
            }
            catch (System.Runtime.InteropServices.COMException comEx)
            {
                throw new IdentityNotFoundException(string.Format(
                    "Error retrieving identity '{0}' from server '{1}'.",
                    IdentityName, PIServer.Name), comEx);
            }

            Identity identity = new Identity();
            identity.Name = IdentityName;
            IdentityFlags flags;
            foreach (NamedValue nvPair in resultNV)
            {
                switch (nvPair.Name)
                {
                    case "Desc":
                    case "desc":
                        identity.Description = ((object)nvPair.Value).ToString(); break;
                    case "Type":
                    case "type":
                        identity.Type = (Type)(object)(nvPair.Value); break;
                    case "Flags":
                    case "flags":
                        // Each boolean is set from one bit, with the "disabled" bits inverted.
                        // With flags = Disabled | NoDelete: Disabled = true, NoDelete = true, and
                        // Mapable, Trustable and AllowExplicitLogin are true.
                        flags = (IdentityFlags)(object)nvPair.Value;
                        identity.Disabled = ((flags & IdentityFlags.Disabled) == IdentityFlags.Disabled);
                        identity.Mapable = !((flags & IdentityFlags.MappingDisabled) == IdentityFlags.MappingDisabled);
                        identity.Trustable = !((flags & IdentityFlags.TrustDisabled) == IdentityFlags.TrustDisabled);
                        identity.AllowExplicitLogin = !((flags & IdentityFlags.ExplicitDisabled) == IdentityFlags.ExplicitDisabled);
                        identity.NoDelete = ((flags & IdentityFlags.NoDelete) == IdentityFlags.NoDelete);
                        break;
                    case "DispRID":
                    case "disprid":
                        // Convert.ToUInt32 throws OverflowException for a negative number.
                        identity.ID = Convert.ToUInt32((object)nvPair.Value); break;

                    case "InvalidFlags":
                    case "invalidflags":
                        identity.InvalidFlags = (IdentityFlags)(int)Convert.ToUInt32((object)nvPair.Value); break;
                }
            }

            return identity;
        }

        /// <summary>
        /// The identity is read back from the server after creation, so the returned object has
        /// server-assigned fields such as ID rather than the caller's values.
        /// </summary>
        public static Identity CreateIdentity(PISDK.Server PIServer, Identity NewIdentity)
        {
            PISDKCommon.NamedValues nv = PopulateNamedValuesFromIdentity(NewIdentity);

            try
            {
                Dispatch(PIServer, TableOperation.Create, nv);
            }
            catch (System.Runtime.InteropServices.COMException comEx)
            {
                throw new IdentityCreateException(string.Format(
                    "Error creating identity '{0}' on server '{1}'.",
                    NewIdentity.Name, PIServer.Name), comEx);
            }
            return Identities.GetIdentity(PIServer, NewIdentity.Name);
        }

        /// <summary>
        /// The rename runs before the edit, and the edit addresses the identity by its new name. If
        /// the edit fails, the rename stays in effect on the server.
        /// </summary>
        public static Identity EditIdentity(PISDK.Server PIServer, string ExistingIdentityName, Identity NewIdentityProperties)
        {
            Identities.RenameIdentity(PIServer, ExistingIdentityName, NewIdentityProperties.Name);
            PISDKCommon.NamedValues nv = PopulateNamedValuesFromIdentity(NewIdentityProperties);
            try
            {
                Dispatch(PIServer, TableOperation.Edit, nv);
            }
            catch (System.Runtime.InteropServices.COMException comEx)
            {
                throw new IdentityEditException(string.Format(
                    "Error editing identity '{0}' on server '{1}'.",
                    NewIdentityProperties.Name, PIServer.Name), comEx);
            }
            return Identities.GetIdentity(PIServer, NewIdentityProperties.Name);
        }

        /// <summary>
        /// Rename an identity
        /// </summary>
        /// <param name="ExistingIdentityName">The current Identity name</param>
        /// <param name="NewIdentityName">The new identity name</param>
        public static void RenameIdentity(PISDK.Server PIServer, string ExistingIdentityName, string NewIdentityName)
        {
            // The comparison is case-sensitive, so a change only in letter case still sends a
            // rename.
            if (String.Compare(ExistingIdentityName, NewIdentityName, false) != 0)
            {
                PISDKCommon.NamedValues nv = new NamedValuesClass();

                object o = ExistingIdentityName;
                nv.Add("DispRName", ref o);

                o = NewIdentityName;
                nv.Add("DispNewRName", ref o);

                try
                {
                    Dispatch(PIServer, TableOperation.Rename, nv);
                }
                catch (System.Runtime.InteropServices.COMException comEx)
                {
                    throw new IdentityRenameException(string.Format(
                        "Error renaming identity '{0}' to '{1}' on server '{2}'.",
                        ExistingIdentityName, NewIdentityName, PIServer.Name), comEx);
                }
            }
        }

        /// <summary>
        /// Only the COM message is kept in the thrown IdentityDeleteException. The inner exception
        /// is not attached, unlike the other wrappers.
        /// </summary>
        public static void RemoveIdentity(PISDK.Server PIServer, string IdentityName)
        {

            PISDKCommon.NamedValues nv = new NamedValuesClass();

            object o = IdentityName;
            nv.Add("DispRName", ref o);

            try
            {
                Dispatch(PIServer, TableOperation.Delete, nv);
            }
            catch (System.Runtime.InteropServices.COMException comEx)
            {
                throw new IdentityDeleteException(comEx.Message);
            }
        }
        #endregion

        /// <summary>
        /// A single comparer is shared by all Sort calls on identity lists.
        /// </summary>
        static PINameComparer _piNameComparer = new PINameComparer();
    }
    #endregion

    #region Identity
    /// <summary>
    /// Identity holds one identity's properties. Its booleans map one-to-one to IdentityFlags bits
    /// when it is sent to or read from the server.
    /// </summary>
    [XmlRoot("Identity"), DebuggerStepThrough, DebuggerDisplay("ID = {_ID}, Name = {_Name}")]
    public class Identity : PINameDescription
    {
        #region Declarations
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        bool _AllowExplicitLogin;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        uint _ID;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        bool _Disabled;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        bool _Mapable;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        bool _Trustable;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        bool _NoDelete;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        Type _Type;
        /// <summary>
        /// Filled only from the InvalidFlags value of a server reply. It is not written to XML.
        /// </summary>
        IdentityFlags _InvalidFlags;
        #endregion

        public Identity() : base() { }
        public Identity(string Name) : base(Name) { }

        /// <summary>
        /// Copies the name, the description and every field of the source, so later changes to
        /// either object do not affect the other.
        /// </summary>
        public Identity(Identity identity)
            : base(identity.Name, identity.Description)
        {
            _Disabled = identity.Disabled;
            _AllowExplicitLogin = identity.AllowExplicitLogin;
            _ID = identity.ID;
            _Mapable = identity.Mapable;
            _NoDelete = identity.NoDelete;
            _Trustable = identity.Trustable;
            _Type = identity.Type;
            _InvalidFlags = identity.InvalidFlags;
        }

        [XmlElement]
        public bool AllowExplicitLogin
        {
            get { return _AllowExplicitLogin; }
            set { _AllowExplicitLogin = value; }
        }

        [XmlAttribute]
        public uint ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

        [XmlElement]
        public bool Disabled
        {
            get { return _Disabled; }
            set { _Disabled = value; }
        }


        [XmlElement]
        public bool Mapable
        {
            get { return _Mapable; }
            set { _Mapable = value; }
        }

        /// <summary>
        /// Bit indicating that the identity represents a trustable application on a PI server
        /// </summary>
        [XmlElement]
        public bool Trustable
        {
            get { return _Trustable; }
            set { _Trustable = value; }
        }

        [XmlElement]
        public bool NoDelete
        {
            get { return _NoDelete; }
            set { _NoDelete = value; }
        }

        [XmlElement]
        public Type Type
        {
            get { return _Type; }
            set { _Type = value; }
        }

        [XmlIgnore]
        public IdentityFlags InvalidFlags
        {
            get { return _InvalidFlags; }
            set { _InvalidFlags = value; }
        }
    }
    #endregion

    #region NameComparer
    /// <summary>
    /// The Compare methods are explicit interface implementations, so they are reachable only
    /// through an IComparer reference, which is how List.Sort uses them.
    /// </summary>
    public class PINameComparer : IComparer<PIServer>, IComparer<Identity>, IComparer<PINameDescription>
    {
        int InternalComparer(PINameDescription x, PINameDescription y)
        {
            // A null item sorts before any non-null one, and two nulls are equal.
            if (x == null)
            {
                if (y == null)
                    return 0;
                else
                    return -1;
            }

            if (y == null)
                return 1;

            // Names are compared ignoring case under the current culture.
            return String.Compare(x.Name, y.Name, true);
        }

        #region IComparer<PIServer> Members

        int IComparer<PIServer>.Compare(PIServer x, PIServer y)
        {
            return InternalComparer(x, y);
        }

        #endregion

        #region IComparer<Identity> Members

        int IComparer<Identity>.Compare(Identity x, Identity y)
        {
            return InternalComparer(x, y);
        }

        #endregion

        #region IComparer<PINameDescription> Members

        int IComparer<PINameDescription>.Compare(PINameDescription x, PINameDescription y)
        {
            return InternalComparer(x, y);
        }

        #endregion
    }
    #endregion

    #region Exceptions
    /// <summary>
    /// Each COMException from a server call is wrapped in the exception type for its operation:
    /// retrieval for Refresh, not-found for GetIdentity, create, edit, rename and delete.
    /// </summary>
    [Serializable]
    public class IdentityNotFoundException : Exception
    {
        public IdentityNotFoundException() { }
        public IdentityNotFoundException(string message) : base(message) { }
        public IdentityNotFoundException(string message, Exception inner) : base(message, inner) { }
        protected IdentityNotFoundException(
          System.Runtime.Serialization.SerializationInfo info,
          System.Runtime.Serialization.StreamingContext context)
            : base(info, context) { }
    }

    [Serializable]
    public class IdentityRetrievalException : Exception
    {
        public IdentityRetrievalException() { }
        public IdentityRetrievalException(string message) : base(message) { }
        public IdentityRetrievalException(string message, Exception inner) : base(message, inner) { }
        protected IdentityRetrievalException(
          System.Runtime.Serialization.SerializationInfo info,
          System.Runtime.Serialization.StreamingContext context)
            : base(info, context) { }
    }

    [Serializable]
    public class IdentityCreateException : Exception
    {
        public IdentityCreateException() { }
        public IdentityCreateException(string message) : base(message) { }
        public IdentityCreateException(string message, Exception inner) : base(message, inner) { }
        protected IdentityCreateException(
          System.Runtime.Serialization.SerializationInfo info,
          System.Runtime.Serialization.StreamingContext context)
            : base(info, context) { }
    }

    [Serializable]
    public class IdentityRenameException : Exception
    {
        public IdentityRenameException() { }
        public IdentityRenameException(string message) : base(message) { }
        public IdentityRenameException(string message, Exception inner) : base(message, inner) { }
        protected IdentityRenameException(
          System.Runtime.Serialization.SerializationInfo info,
          System.Runtime.Serialization.StreamingContext context)
            : base(info, context) { }
    }

    [Serializable]
    public class IdentityEditException : Exception
    {
        public IdentityEditException() { }
        public IdentityEditException(string message) : base(message) { }
        public IdentityEditException(string message, Exception inner) : base(message, inner) { }
        protected IdentityEditException(
          System.Runtime.Serialization.SerializationInfo info,
          System.Runtime.Serialization.StreamingContext context)
            : base(info, context) { }
    }

    [Serializable]
    public class IdentityDeleteException : Exception
    {
        public IdentityDeleteException() { }
        public IdentityDeleteException(string message) : base(message) { }
        public IdentityDeleteException(string message, Exception inner) : base(message, inner) { }
        protected IdentityDeleteException(
          System.Runtime.Serialization.SerializationInfo info,
          System.Runtime.Serialization.StreamingContext context)
            : base(info, context) { }
    }
    #endregion
}
